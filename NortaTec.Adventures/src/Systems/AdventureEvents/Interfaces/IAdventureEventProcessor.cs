/*
 * Defines the processor contract in two forms: a non-generic Process taking any AdventureEvent,
 * and a generic one taking the concrete event type T.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents.Interfaces
{
    public interface IAdventureEventProcessor
    {
        IAdventureEventResult Process(AdventureEvent adventureEvent, IAdventureContext context);
    }

    public interface IAdventureEventProcessor<T> : IAdventureEventProcessor where T : class
    {
        /// <summary>
        /// A null return is possible; SavingRollEventProcessor returns null while a roll is still
        /// pending.
        /// </summary>
        IAdventureEventResult Process(T adventureEvent, IAdventureContext context);
    }
}
