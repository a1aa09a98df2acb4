/*
 * Log entry recording why an adventure ended. The reason constructor stamps the local time, while
 * the parameterless one leaves every field at its default; neither sets LogEntryId.
 */
using System;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class AdventureCompletedLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public AdventureCompletedReason CompletedReason { get; set; }

        public AdventureCompletedLogEntry() { }

        public AdventureCompletedLogEntry(AdventureCompletedReason reason)
        {
            TimeStamp = DateTime.Now;
            CompletedReason = reason;
        }
    }
}
