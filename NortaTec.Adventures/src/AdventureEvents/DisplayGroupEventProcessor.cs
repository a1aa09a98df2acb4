/*
 * Runs the event chosen from a display group. It returns null until an event has been chosen. Once
 * one is chosen, it routes to that event, marks it to skip input, clears the choice, resets the
 * group event and logs the result.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class DisplayGroupEventProcessor : AdventureEventProcessor<DisplayGroupEvent>
    {
        public override IAdventureEventResult Process(DisplayGroupEvent adventureEvent, IAdventureContext context)
        {
            // With no event chosen, nothing is reset or logged.
            if (adventureEvent.EventToExecute == null) return null;

            var nextEventId = adventureEvent.EventToExecute.Id;

            //Ensure Next Event does not require user input..
            adventureEvent.EventToExecute.SkipNextInputRequired = true;
            // Clearing the choice means the group starts empty the next time it is shown.
            adventureEvent.EventToExecute = null;
            
            var result = new DisplayGroupEventResult(adventureEvent) { NextEventId = nextEventId };
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }
    }
}
