/*
 * An event result that is also a log entry and carries a BardText string.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public interface IBardEventResult : IAdventureEventResult, IAdventureLogEntry {
		string BardText { get; }
	}
}
