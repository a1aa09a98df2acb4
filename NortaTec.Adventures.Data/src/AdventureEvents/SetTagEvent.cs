/*
 * Describes setting a keyed tag on a target, with the target and the value each given as a plain
 * string and as an expression, plus the next event id. Clone copies all of these and the base
 * data.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureUtils;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class SetTagEvent : AdventureEvent {
		public string Target { get; set; }
		public string TargetExp { get; set; }
		public string Key { get; set; }
		public string Value { get; set; }
		public string ValueExp { get; set; }
		public int NextEventId { get; set; }

		public override AdventureEvent Clone() {
			var clone = new SetTagEvent {
				Target			= Target,
				TargetExp		= TargetExp,
				Key				= Key,
				Value			= Value,
				ValueExp		= ValueExp,
				NextEventId		= NextEventId
			};
			CloneTo(clone);
			return clone;
		}

		public override void Reset() {
		}
	}
}
