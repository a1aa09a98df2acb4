/*
 * Configures an item generator: display texts, whether to play a sound on generation, event groups
 * with a default group name, items by key, and roll lookup tables.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class ItemGeneratorDefinition
    {
        public String Name { get; set; }
        public String NothingText { get; set; }
        public String SingleItemListHeader { get; set; }
        public String MultipleItemListHeader { get; set; }
        public String ContinueText { get; set; }
        public Boolean PlayGeneratedItemSound { get; set; }
        public String DefaultEventGroup { get; set; }
        public Dictionary<string, AdventureEventGroup> EventGroups { get; set; }
        public Dictionary<String, AdventureObject> Items { get; set; }
        /// <summary>
        /// Typed as IRollLookupTable so float and string tables can share one dictionary.
        /// </summary>
        public Dictionary<String, IRollLookupTable> RollLookupTables { get; set; }
    }
}
