using System;
using System.Collections.Generic;
namespace NortaTec.Adventures.Data.AdventureModels
{
    public class IpConfiguration
    {
        public String IpId { get; set; }
        public String Name { get; set; }
        public Dictionary<String, List<String>> AdventureAttributeGroups { get; set; }
        public Dictionary<int, int> LevelToAPTable { get; set; }
        // In the pen and paper version of this game, you don't have to roll for abilities that are over some number.
        // This should be sent with the "Max" tag.
        // Each game is going to be slightly different on this value, which is why it's here.
        // If it's 0 then it's not valid in this game.
        public float AddsOverValue { get; set; }
        public List<String> DefaultCharacterIds { get; set; }
        public List<String> RequiredSoundBanks { get; set; }
    }
}
