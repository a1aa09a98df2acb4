/*
 * Pairs one Bard with its BardRoom objects keyed by string; it only holds them and creates
 * neither.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class BardScript 
    {
        public Bard Bard { get; set; }

        public Dictionary<string, BardRoom> BardRooms { get; set; }
    }
}
