/*
 * Log entry for a character tag change, storing the character's Guid rather than the character
 * itself, along with the tag key and value. The constructor stamps local time via DateTime.Now and
 * leaves LogEntryId at 0.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{

    public class CharacterTagUpdatedLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public Guid CharcaterGuid { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }

        public CharacterTagUpdatedLogEntry()
        {}

        public CharacterTagUpdatedLogEntry(Character character, string key, string value)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Key = key;
            Value = value;
        }
    }
}
