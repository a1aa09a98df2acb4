/*
 * Generates items in a pause-and-resume way. The first call marks the event Started, asks for user
 * interaction and returns null, and later calls return null as long as the state stays Started.
 * Once State has moved on, which happens outside this method, the generated items go to the
 * target, the interaction is signalled complete, and the result logs a record of each item.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using System.Linq;

namespace NortaTec.Adventures.AdventureEvents
{
    public class GenerateItemsEventProcessor : AdventureEventProcessor<GenerateItemsEvent>
    {
        public override IAdventureEventResult Process(GenerateItemsEvent adventureEvent, IAdventureContext context)
        {
            if (adventureEvent.State == AdventureEventState.NotStarted)
            {
                adventureEvent.State = AdventureEventState.Started;
                AdventureSignals.RequestUserInteraction.Dispatch(context);
                return null;
            }
            else if (adventureEvent.State == AdventureEventState.Started)
            {
                //We are still waiting for a user input
                return null;
            }

            var target = context.DetermineTarget(adventureEvent.Target);

            if (target != null)
            {
                // If no target is found, the items are not given to anyone, but the completion
                // signal is still sent and the result is still logged.
                target.AquireItems(adventureEvent.GeneratedItems);
            }

            AdventureSignals.UserInteractionComplete.Dispatch(context);

            var result = new GenerateItemsEventResult(adventureEvent)
            {
                GeneratedItems = adventureEvent.GeneratedItems.Select(t => new AdventureObjectLog(t)).ToList(),
                NextEventId = adventureEvent.NextEventId,
            };
            adventureEvent.Reset();
            context.Log.Record<GenerateItemsEventResult>(result);
            return result;
        }
    }
}
