/*
 * Describes one kind of attribute. AdventureObject looks these definitions up by key in its static
 * AttributeDefinitions table and attaches them to attributes, and a ValueType of Flag makes
 * Initialize force the attribute's value to 1.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
    ///<summary>
    ///Adventure attribute definition
    ///</summary>
    public class AdventureAttributeDefinition : IDisplayDetails, IAdventureAttributeDefinition
    {
        public static string UnknownKey = "Unknown";

        public string Name { get; set; }
        
        public string Description { get; set; }
        
        public string FullDescription { get; set; }
        
        public string Key { get; set; }
        
        public AdventureAttributeValueType ValueType { get; set; }

        public bool IsSelectable { get; set; }
    }
}
