using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    // Header: {Guid, Name, Attributes, Abilities, Modifiers, Description, ImagePath, Remaining Attributes, ModifierFilters}
    public class Item : AdventureObject
    {
        public override AdventureObject Clone()
        {
            return CloneItem();
        }

        public Item CloneItem()
        {
            var clone = new Item();
            CloneTo(clone);
            return clone;
        }
    }
}
