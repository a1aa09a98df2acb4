/*
 * Picks one of the event's EventIds at random, each with equal chance, and returns it as the next
 * event with an empty NextRoomId.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using System;
using System.Linq;

namespace NortaTec.Adventures.AdventureEvents
{
    public class RandomChoiceEventProcessor : AdventureEventProcessor<RandomChoiceEvent>
    {
        /// <summary>
        /// A single Random, created once for the class and shared by all its instances.
        /// </summary>
        private static readonly Random m_random = new Random();

        public override IAdventureEventResult Process(RandomChoiceEvent adventureChoiceEvent, IAdventureContext context)
        {
            // The upper bound of Next is exclusive, so with three ids the index is 0, 1 or 2.
            var randomIndex = m_random.Next(0, adventureChoiceEvent.EventIds.Count);
            var nextEventId = adventureChoiceEvent.EventIds[randomIndex];
            // This result is not built from the event, so EventId is copied from it here by hand
            // before the event is reset.
            var result = new RandomChoiceEventResult()
            {
                EventId = adventureChoiceEvent.Id,
                NextEventId = nextEventId,
                NextRoomId = ""
            };
            adventureChoiceEvent.Reset();
            context.Log.Record<RandomChoiceEventResult>(result);
            return result;
        }
    }
}
