/*
 * Declares the system that turns an adventure log into narrated text using a bard script and lists
 * the bards available for an adventure. Unlike most systems here, Initialize returns nothing and
 * takes the data persistence system.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Systems.BardsRetelling.Interfaces
{
    public interface IBardRetellingSystem
    {
        string Retell(BardScript bard, IAdventureLog adventureLog);
        void Initialize(IDataPersistanceSystem dataPersistanceSystem);
        IList<BardScript> GetBardsForAdventure(Adventure adventure);
    }
}
