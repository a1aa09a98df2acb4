/*
 * Plain data describing a roll: how many dice, the die type and the roll type.
 */
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class RollConfiguration
    {
        public int NumberOfDie { get; set; }
        public DieType DieType { get; set; }
        public RollType RollType { get; set; }
    }
}
