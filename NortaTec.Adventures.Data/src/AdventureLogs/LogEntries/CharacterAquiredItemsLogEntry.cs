/*
 * Log entry for a batch of items a character acquired, stored with the character's Guid and the
 * local time at construction. Each item is turned into an AdventureObjectLog snapshot, and items
 * must not be null because the constructor enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterAquiredItemsLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public Guid CharcaterGuid { get; set; }
        public List<AdventureObjectLog> Items { get; set; }
        public CharacterAquiredItemsLogEntry() { }

        public CharacterAquiredItemsLogEntry(Character character, ICollection<AdventureObject> items)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Items = items.Select(t => new AdventureObjectLog(t)).ToList();
        }
    }
}
