/*
 * Event that only names the next event; cloning copies that id and the base data, and Reset has
 * nothing to clear.
 */
using NortaTec.Adventures.Data.AdventureModels;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class ScriptEvent : AdventureEvent {
		public int NextEventId { get; set; }

		public override AdventureEvent Clone() {
			var clone = new ScriptEvent { NextEventId = NextEventId };
			CloneTo(clone);
			return clone;
		}

		public override void Reset() {
		}
	}
}
