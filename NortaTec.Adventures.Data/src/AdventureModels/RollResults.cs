using System.Collections.Generic;

using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class RollResults
    {
        public RollConfiguration Configuration { get; set; }
        public int TotalCount { get; set; }
        public List<int> DieResults { get; set; }
        public bool IsPartialResults { get; set; }
        public object TagData { get; set; } 
        // TagData is a way to group these results back together.
        // "attribute, CON" or
        // "item/monster, Wasp"
    }
}
