/*
 * Result of a saving roll. When built from an event, it takes the event's level, attribute and
 * roll results.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class SavingRollResult : AdventureEventResult<SavingRollEvent> {
		public RollResults RollResults { get; set; }
		public int Level { get; set; }
		public string Attribute { get; set; }
		public bool Success { get; set; }
		public SavingRollResult() {
		}

		/// <summary>
		/// Success is not set here and stays false until the caller assigns it.
		/// </summary>
		public SavingRollResult(SavingRollEvent adventureEvent) : base(adventureEvent) {
			Level = adventureEvent.Level;
			Attribute = adventureEvent.Attribute;
			RollResults = adventureEvent.RollResults;
		}
	}
}
