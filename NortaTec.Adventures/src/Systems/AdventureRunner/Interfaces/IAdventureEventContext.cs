/*
 * Describes what an event runs within: the event group, the current event, named target factories
 * and roll lookup tables, plus a change notification for the current event.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureRunner.Interfaces
{
    public interface IAdventureEventContext
    {
        event EventHandler CurrentEventChanged;
        AdventureEvent CurrentEvent { get; }
        IAdventureEventGroup EventGroup { get; }
        IDictionary<string, Func<AdventureObject>> Targets { get; }
        Dictionary<string, IRollLookupTable> RollLookupTables { get; }
        /// <summary>
        /// Processors call this to resume an event after an asynchronous step, as the saving roll
        /// callback does.
        /// </summary>
        void ProcessCurrentEvent();
    }
}
