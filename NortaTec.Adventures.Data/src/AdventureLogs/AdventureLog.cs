/*
 * Collects adventure log entries in memory and hands each one, and the final completion, to an
 * IAdventureLogSystem that does the writing. Once IsCompleted is set, further Record and Completed
 * calls return without effect.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs
{
    public class AdventureLog : IAdventureLog
    {
        public IAdventureLogHeader Header { get; set; }
        public IList<IAdventureLogEntry> Entries { get; set; }
        public string LogFilePath { get; set; }
        public bool IsCompleted { get; set; }
        public IAdventureLogSystem LogSystem { get; set; }

        /// <summary>
        /// Leaves Entries and LogSystem null, so both must be assigned before Record is called.
        /// </summary>
        public AdventureLog() { }

        public AdventureLog(IAdventureLogSystem logSystem)
        {
            LogSystem = logSystem;
            Entries = new List<IAdventureLogEntry>();
        }

        public void Record<T>(T entry) where T : IAdventureLogEntry
        {
            if (IsCompleted) return;

            // The id is the entry's index before it is added, so ids run 0, 1, 2 in list order.
            entry.LogEntryId = Entries.Count;
            Entries.Add(entry);
            
            LogSystem.WriteToAdventureLog(this, entry);
        }

        public void Completed(AdventureCompletedReason reason)
        {
            if (IsCompleted) return;

            IsCompleted = true;
            // LogFilePath holds whatever path the log system returns when it finishes the log.
            LogFilePath = LogSystem.CompleteAdventureLog(this);
        }
    }
}
