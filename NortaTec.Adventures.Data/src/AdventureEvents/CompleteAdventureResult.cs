/*
 * Result for CompleteAdventureEvent that copies the event's Status and, instead of a next event
 * id, sets NextRoomId to the shared AdventureEventHelpers.CompletedRoomId value.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureUtils;

namespace NortaTec.Adventures.Data.AdventureEvents
{
	public class CompleteAdventureResult : AdventureEventResult<CompleteAdventureEvent>
	{
		public CompleteAdventureStatus Status { get; set; }

		public CompleteAdventureResult()
		{}

		public CompleteAdventureResult(CompleteAdventureEvent adventureEvent) : base(adventureEvent)
		{
			NextRoomId = AdventureEventHelpers.CompletedRoomId;
			Status = adventureEvent.Status;
		}
	}
}
