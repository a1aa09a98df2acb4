/*
 * Holds one modifier. AdventureAttribute.ApplyModifiers folds Amount into a value according to
 * Mode, which multiplies, adds or replaces it, and rounds the value after each modifier.
 */
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// Adventure world interaction class
    /// </summary>
    public class AdventureModifier
    {
        public string BaseKey { get; set; }
        public string TargetKey { get; set; }
        public float Amount {get;set;}
        public ModifierMode Mode {get;set;}

        /// <summary>
        /// Returns a new instance holding the same four values.
        /// </summary>
        public AdventureModifier Clone()
        {
            return new AdventureModifier
            {
                BaseKey = BaseKey,
                TargetKey = TargetKey,
                Amount = Amount,
                Mode = Mode
            };
        }
    }
}
