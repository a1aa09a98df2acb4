/*
 * Closes an event group by creating a CompleteEventGroupEventResult, resetting the event and
 * recording the result in the context log. No other state changes here.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CompleteEventGroupEventProcessor : AdventureEventProcessor<CompleteEventGroupEvent>
    {
        public override IAdventureEventResult Process(CompleteEventGroupEvent adventureEvent, IAdventureContext context)
        {            
            var result = new CompleteEventGroupEventResult(adventureEvent);            
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }        
    }
}
