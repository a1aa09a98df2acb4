/*
 * Implements IAdventureLog with no behaviour: the properties have only getters and are never
 * assigned, so they keep their defaults (null and false), and Record and Completed return without
 * doing anything.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs
{
    public class BardsAdventureLog : IAdventureLog
    {
        public string LogFilePath { get; }
        public bool IsCompleted { get; }
        public IAdventureLogHeader Header { get; }
        public IList<IAdventureLogEntry> Entries { get; }

        public void Record<T>(T entry) where T:IAdventureLogEntry
        {
        }
        public void Completed(AdventureCompletedReason reason)
        {
        }
    }
}
