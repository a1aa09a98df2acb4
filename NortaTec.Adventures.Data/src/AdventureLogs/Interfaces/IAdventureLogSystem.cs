/*
 * Manages adventure logs keyed by adventure id and character id, with an inProgress flag passed
 * when checking, fetching or deleting them. It creates logs, optionally replacing an existing one,
 * appends typed entries, lists log files, and completes an AdventureLog, which returns a string.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.Interfaces {
	public interface IAdventureLogSystem {
		void Initialize();
		bool AdventureLogExists(string advenventureId, string characterId, bool inProgress);
		IAdventureLog CreateNewAdventureLog(string advenventureId, Character character, bool forceReplace);
		IList<AdventureLogFileInfo>GetAdventureLogListing();
		void WriteToAdventureLog<T>(IAdventureLog log, T entry);
		IAdventureLog GetAdventureLog(Adventure adventure, Character character, bool inProgress);
		IAdventureLog GetAdventureLog(string adventureId, string characterId, bool inProgress);
		void DeleteAdventureLog(string adventureId, string characterId, bool inProgress);
		string CompleteAdventureLog(AdventureLog adventureLog);
	}
}
