/*
 * Log entry recording that a named attribute of a character changed by a float amount, keyed by
 * the character's Guid and stamped with the local time at construction. The parameterless
 * constructor leaves all fields at their defaults.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class CharacterAttributeUpdatedLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public Guid CharcaterGuid { get; set; }
        public string Attribute { get; set; }
        public float Amount { get; set; }

        public CharacterAttributeUpdatedLogEntry() { }

        public CharacterAttributeUpdatedLogEntry(Character character, string attribute, float amount)
        {
            TimeStamp = DateTime.Now;
            CharcaterGuid = character.Guid;
            Attribute = attribute;
            Amount = amount;
        }
    }
}
