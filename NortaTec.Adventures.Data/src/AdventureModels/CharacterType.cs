using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    // Header: {Guid, Name, Attributes, Abilities, Modifiers, Description, ImagePath, Remaining Attributes, ModifierFilters}
    public class CharacterType : AdventureObject
    {
        public override AdventureObject Clone()
        {
            var clone = new CharacterType();
            CloneTo(clone);
            return clone;
        }
    }
}
