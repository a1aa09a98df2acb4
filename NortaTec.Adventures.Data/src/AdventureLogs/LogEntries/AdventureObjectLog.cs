/*
 * Snapshot of an AdventureObject and its nested items, stored inside log entries and turned back
 * into an AdventureObject on demand. The copying constructor builds new dictionaries and recurses
 * into Items, so later additions or removals on the source object's collections do not reach the
 * snapshot. Attributes and Requirements values each go through Clone. BuildAdventureObject works
 * in the other direction and caches the object it builds.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class AdventureObjectLog
    {
        private AdventureObject m_builtAdventureObject;

        public string Name { get; set; }
        public string PluralName { get; set; }
        public Dictionary<string, AdventureAttribute> Attributes { get; set; }
        public Dictionary<string, List<AdventureModifier>> Modifiers { get; set; }
        public Dictionary<string, string> Tags { get; set; }
        public Dictionary<string, AdventureAttribute> Requirements { get; set; }
        public List<AdventureObjectLog> Items { get; set; }

        public AdventureObjectLog() { }

        public AdventureObjectLog(AdventureObject adventureObject)
        {
            Name = adventureObject.Name;
            PluralName = adventureObject.PluralName;
            if (adventureObject.Attributes != null)
            {
                Attributes = adventureObject.Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());
            }
            if (adventureObject.Modifiers != null)
            {
                // Only the dictionary is new; each key still maps to the same List of modifiers as
                // the source object.
                Modifiers = adventureObject.Modifiers.ToDictionary(t => t.Key, t => t.Value);
            }
            if (adventureObject.Tags != null)
            {
                Tags = adventureObject.Tags.ToDictionary(t => t.Key, t => t.Value);
            }
            if (adventureObject.Requirements != null)
            {
                Requirements = adventureObject.Requirements.ToDictionary(t => t.Key, t => t.Value.Clone());
            }
            if (adventureObject.Items != null)
            {
                Items = adventureObject.Items.Select(t => new AdventureObjectLog(t)).ToList();
            }
        }

        /// <summary>
        /// The first call fixes the result: the same instance comes back on every later call, and
        /// changes made to this log's properties afterwards are not reflected. The built object
        /// shares this log's dictionaries by reference. A null Items list becomes an empty list,
        /// while null Attributes, Modifiers, Tags and Requirements stay null.
        /// </summary>
        public AdventureObject BuildAdventureObject()
        {
            if (m_builtAdventureObject == null)
            {
                m_builtAdventureObject = new AdventureObject
                {
                    Name = Name,
                    PluralName = PluralName,
                    Attributes = Attributes,
                    Modifiers = Modifiers,
                    Tags = Tags,
                    Items = Items != null ? Items.Select(t => t.BuildAdventureObject()).ToList() : new List<AdventureObject>(),
                    Requirements = Requirements
                };
            }

            return m_builtAdventureObject;
        }
    }
}
