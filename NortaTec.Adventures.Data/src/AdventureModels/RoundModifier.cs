using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class RoundModifier 
    {
        // In cases where a round modifier needs to replace the attribute buffs or value itself, we
        // can use attributes instead of modifiers to replace what was there before.
        // For Instance: "{'on': 'round', 'op': 'set', 'computed': false, 'attribute': 'STR_BUFF', 'filter': '*', 'vals': [5]}" 
        public Dictionary<String, AdventureAttribute> Attributes { get; set; }

        // This is so we can add things like armor to a monsters defense in specific rounds
        public Dictionary<String, List<AdventureModifier>> Modifiers { get; set; }
    }
}
