/*
 * Result for a script event; its event constructor accepts any AdventureEvent and copies no next
 * event id itself.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public class ScriptEventResult : AdventureEventResult<ScriptEvent> {
		public ScriptEventResult() {
		}

		public ScriptEventResult(AdventureEvent adventureEvent) : base(adventureEvent) {
		}
	}
}
