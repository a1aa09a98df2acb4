/*
 * An adventure object that adds only a DisplayIndex integer to what AdventureObject provides.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Bard : AdventureObject
    {
        public int DisplayIndex { get; set; }
    }
}
