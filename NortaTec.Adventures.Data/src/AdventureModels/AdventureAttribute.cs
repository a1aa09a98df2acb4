using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// An attribute is a value applied to another object
    /// </summary>
    public class AdventureAttribute 
    {
        /// <summary>
        /// The attribute's definition
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public AdventureAttributeDefinition AttributeDefinition { get; set; }

        /// <summary>
        /// A key used to lookup definitions
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public string Key { get; set; }

        /// <summary>
        /// The value of this attribute
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// Apply a list of modifiers to this attribute's values
        /// </summary>
        /// <param name="modifiers"></param>
        public float ApplyModifiers(List<AdventureModifier> modifiers)
        {
            var modifiedValue = Value;

            foreach (var modifier in modifiers)
            {
                switch (modifier.Mode)
                {
                    case ModifierMode.Multiply:
                        modifiedValue *= modifier.Amount;
                        break;
                    case ModifierMode.Additive:
                        modifiedValue += modifier.Amount;
                        break;
                    case ModifierMode.Absolute:
                        modifiedValue = modifier.Amount;
                        break;
                }

                modifiedValue = (float)System.Math.Round(modifiedValue, 0);
            }
            return modifiedValue;
        }

        public AdventureAttribute Clone()
        {
            return new AdventureAttribute
            {
                AttributeDefinition = AttributeDefinition,
                Key = Key,
                Value = Value,
            };
        }

        public override string ToString()
        {
            return string.Format("{0} = {1}", Key, Value);
        }
    }

    
}
