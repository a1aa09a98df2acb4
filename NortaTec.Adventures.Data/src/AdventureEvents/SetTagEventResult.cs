/*
 * Result for a SetTagEvent; building it from the event carries the event's next event id into the
 * result.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class SetTagEventResult : AdventureEventResult<SetTagEvent> {
		public SetTagEventResult() {
		}

		public SetTagEventResult(SetTagEvent adventureEvent) : base(adventureEvent) {
			NextEventId = adventureEvent.NextEventId;
		}
	}
}
