/*
 * Log entry for a change to a character's equipped items. It holds one item as an
 * AdventureObjectLog snapshot, together with the character's Guid and the local time the entry was
 * built; LogEntryId is not set by either constructor.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterEquippedItemsUpdatedLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public Guid CharcaterGuid { get; set; }
        public AdventureObjectLog Item { get; set; }

        public CharacterEquippedItemsUpdatedLogEntry() { }

        public CharacterEquippedItemsUpdatedLogEntry(Character character, AdventureObject item)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Item = new AdventureObjectLog(item);
        }
    }
}
