/*
 * Declares the dispatcher that holds processors registered by event type and runs an event group
 * against an adventure context to produce a result.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents.Interfaces;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.AdventureEvents
{
    public interface IAdventureEventSystem
    {
        /// <summary>
        /// T is the event class the processor handles and must be a reference type.
        /// </summary>
        void RegisterHandler<T>(IAdventureEventProcessor<T> processor) where T : class;
        IAdventureEventResult ProcessGroup(IAdventureEventGroup group, IAdventureContext context);
    }
}
