/*
 * Declares static signals that request dice rolls. Each carries a RollConfiguration, an
 * Action<RollResults> callback typed to receive the roll's results, and an object payload.
 */
using System;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Signals
{
	public static class DiceSignals
	{
		#region Signals
		public static Signal<RollConfiguration, Action<RollResults>, RollResults, object> VisualRoll = new Signal<RollConfiguration, Action<RollResults>, RollResults, object>();//roll configuration, action, simulated results (optional), contained role
		/// <summary>
		/// Unlike VisualRoll, it has no simulated-results slot and adds a bool.
		/// </summary>
		public static Signal<RollConfiguration, Action<RollResults>, object, bool> EnemyVisualRoll = new Signal<RollConfiguration, Action<RollResults>, object, bool>();
		public static Signal<RollConfiguration, Action<RollResults>, object> SystemRoll = new Signal<RollConfiguration, Action<RollResults>, object>();
		#endregion

	}
}
