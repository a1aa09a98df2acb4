/*
 * Result of removing items. The event constructor copies the requested quantity, the action and
 * the next event id, while UnAcquiredAmount stays zero until the caller fills it.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class UnAcquireItemsResult : AdventureEventResult<UnAcquireItemsEvent> {
		public int RequestedAmount { get; set; }
		public int UnAcquiredAmount { get; set; }
		public UnAcquireAction Action { get; set; }
		public UnAcquireItemsResult() {
		}

		public UnAcquireItemsResult(UnAcquireItemsEvent adventureEvent) : base(adventureEvent) {
			RequestedAmount = adventureEvent.Quantity;
			Action = adventureEvent.Action;
			NextEventId = adventureEvent.NextEventId;
		}
	}
}
