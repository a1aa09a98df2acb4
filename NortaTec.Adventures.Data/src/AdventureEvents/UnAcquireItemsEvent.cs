/*
 * Describes removing items from a target chosen by expressions, with a quantity, a mode and an
 * action, naming where to record the outcome and which event follows.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class UnAcquireItemsEvent : AdventureEvent, INextEventId {
		public string TargetExp { get; set; }
		public string ItemsExp { get; set; }
		public int Quantity { get; set; }
		public UnAcquireMode Mode { get; set; }
		public UnAcquireAction Action { get; set; }
		public string ResultTargetExp { get; set; }
		public string ResultAttribute { get; set; }
		public int NextEventId { get; set; }

		/// <summary>
		/// The defaults remove one item in Set mode by dropping it.
		/// </summary>
		public UnAcquireItemsEvent() {
			Quantity = 1;
			Mode = UnAcquireMode.Set;
			Action = UnAcquireAction.Drop;
		}

		/// <summary>
		/// Copies every field and then the base data.
		/// </summary>
		public override AdventureEvent Clone() {
			var clone = new UnAcquireItemsEvent {
				TargetExp		= TargetExp,
				ItemsExp		= ItemsExp,
				Quantity		= Quantity,
				Mode			= Mode,
				Action			= Action,
				ResultTargetExp	= ResultTargetExp,
				ResultAttribute	= ResultAttribute,
				NextEventId		= NextEventId
			};
			CloneTo(clone);
			return clone;
		}

		public override void Reset() {
		}
	}
}
