using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    // Header: {Guid, Name, Attributes, Abilities, Modifiers, Description, ImagePath, Remaining Attributes, ModifierFilters, Demonym}
    public class CharacterRace : AdventureObject
    {
        public string Demonym { get; set; }

        public override AdventureObject Clone()
        {
            var clone = new CharacterRace();
            CloneTo(clone);
            return clone;
        }
    }
}
