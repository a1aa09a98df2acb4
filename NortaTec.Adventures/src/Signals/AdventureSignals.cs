/*
 * Declares static signals for the adventure lifecycle, room and event changes, user interaction,
 * and showing or hiding the party, inventory and attribute-upgrade views. Because the fields are
 * static, the whole application shares one instance of each signal. All but two carry the
 * IAdventureContext of the adventure; AbandonPausedAdventure carries two strings and
 * AdventureImported carries nothing.
 */
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Signals
{
	public static class AdventureSignals
	{
		#region Signals
		public static Signal<IAdventureContext> AdventureStarted = new Signal<IAdventureContext>();//context
		public static Signal<IAdventureContext> AdventurePaused = new Signal<IAdventureContext>();//context
		public static Signal<IAdventureContext> AdventureResumed = new Signal<IAdventureContext>();//context
        public static Signal<IAdventureContext> AdventureAbandoned = new Signal<IAdventureContext>();//context
        /// <summary>
        /// A separate object from NavigationSignals.AbandonPausedAdventure, which has no payload,
        /// so listeners on one do not receive dispatches of the other.
        /// </summary>
        public static Signal<string, string> AbandonPausedAdventure = new Signal<string, string>();
        public static Signal<IAdventureContext> AdventureComplete = new Signal<IAdventureContext>();//context

		public static Signal<IAdventureContext> CurrentRoomChanged = new Signal<IAdventureContext>();//context
		public static Signal<IAdventureContext> CurrentEventChanged = new Signal<IAdventureContext>();//context
		public static Signal<IAdventureContext> RequestUserInteraction = new Signal<IAdventureContext>();//context
		public static Signal<IAdventureContext> UserInteractionComplete = new Signal<IAdventureContext>();//context

		public static Signal<IAdventureContext> ViewPartyInformation = new Signal<IAdventureContext>();
		public static Signal<IAdventureContext> HidePartyInformation = new Signal<IAdventureContext>();

		public static Signal<IAdventureContext> ViewInventory = new Signal<IAdventureContext>();
		public static Signal<IAdventureContext> HideInventory = new Signal<IAdventureContext>();

		public static Signal<IAdventureContext> ViewUpgradeAttributes = new Signal<IAdventureContext>();
		public static Signal<IAdventureContext> HideUpgradeAttributes = new Signal<IAdventureContext>();

        public static Signal AdventureImported = new Signal();
		#endregion
	}
}
