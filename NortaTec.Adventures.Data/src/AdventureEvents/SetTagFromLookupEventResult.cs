/*
 * Result for a SetTagFromLookupEvent; the event constructor copies the event's next event id so
 * the result names the following event.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class SetTagFromLookupEventResult : AdventureEventResult<SetTagFromLookupEvent> {
		public SetTagFromLookupEventResult() {
		}

		public SetTagFromLookupEventResult(SetTagFromLookupEvent adventureEvent) : base(adventureEvent) {
			NextEventId = adventureEvent.NextEventId;
		}
	}
}
