using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
	public class CompleteAdventureResult : AdventureEventResult<CompleteAdventureEvent>
	{
		public CompleteAdventureStatus Status { get; set; }

		public CompleteAdventureResult()
		{}

		public CompleteAdventureResult(CompleteAdventureEvent adventureEvent) : base(adventureEvent)
		{
			NextRoomId = "Complete1234";
			Status = adventureEvent.Status;
		}
	}
}
