/*
 * Shared constants for event and room ids and for the target names and tag keys that events use.
 */
namespace NortaTec.Adventures.Data.AdventureUtils {
	public static class AdventureEventHelpers {
		// System
		public const int UnsetEventId 					= int.MaxValue;
		/// <summary>
		/// These sentinel ids sit at or next to the ends of the int range.
		/// </summary>
		public const int InvalidEventId 				= int.MaxValue - 1;
		public const int CompletedEventId				= int.MinValue;
		public const string UnsetRoomId 				= "";
		public const string CompletedRoomId				= "Complete1234";

		public const string RoomTarget					= "room";
		public const string PlayerTarget				= "player";

		public const string KillCountKey				= "KillCount";
		/// <summary>
		/// Filled in with string.Format, so a type of Goblin gives KillCount.Goblin.
		/// </summary>
		public const string KillCountTypeFormat			= "KillCount.{0}";
		public const string AdventureCompleteKey		= "AdventureComplete";
		public const string AdventureCompleteTypeFormat	= "AdventureComplete.{0}";
	}
}
