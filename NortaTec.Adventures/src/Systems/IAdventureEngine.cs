/*
 * Declares the top-level engine, which exposes only a settable current adventure and an Initialize
 * that returns an IAdventureEngine for chaining.
 */
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.BardsRetelling.Interfaces;
using NortaTec.Adventures.Systems.CharacterCreator;
using NortaTec.Adventures.Systems.CharacterCreator.Interfaces;
using NortaTec.Adventures.Systems.Templatization.Interfaces;

namespace NortaTec.Adventures.Systems
{
    public interface IAdventureEngine
    {
        /// <summary>
        /// Unlike IAdventureRunnerSystem's CurrentAdventure, this holds the Adventure model rather
        /// than a running context, and it can be set.
        /// </summary>
        Adventure CurrentAdventure { get; set; }
        IAdventureEngine Initialize();
    }
}
