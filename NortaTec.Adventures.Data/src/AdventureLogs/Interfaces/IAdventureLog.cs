/*
 * A log of one adventure run with a header, a list of entries and a file path, plus a completion
 * state closed out by Completed with a reason.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.Interfaces {
	public interface IAdventureLog {
		string LogFilePath { get; }
		bool IsCompleted { get; }
		IAdventureLogHeader Header { get; }
		IList<IAdventureLogEntry> Entries { get; }
		void Record<T>(T entry) where T : IAdventureLogEntry;
		void Completed(AdventureCompletedReason reason);
	}
}
