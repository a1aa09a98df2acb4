/*
 * Describes setting a keyed tag on a target from a named lookup, with a numeric lookup key, a
 * target and attribute for the lookup key, and the next event id.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureUtils;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class SetTagFromLookupEvent : AdventureEvent {
		public string Lookup { get; set; }
		public string Target { get; set; }
		public string Key { get; set; }
		public int LookupKey { get; set; }
		public string LookupKeyTarget { get; set; }
		public string LookupKeyAttribute { get; set; }
		public int NextEventId { get; set; }

		/// <summary>
		/// Copies every field, then the base data through CloneTo.
		/// </summary>
		public override AdventureEvent Clone() {

			var clone = new SetTagFromLookupEvent {
				Lookup				= Lookup,
				Target				= Target,
				Key					= Key,
				LookupKey			= LookupKey,
				LookupKeyTarget		= LookupKeyTarget,
				LookupKeyAttribute	= LookupKeyAttribute,
				NextEventId			= NextEventId
			};
			CloneTo(clone);
			return clone;
		}

		public override void Reset() {
		}
	}
}
