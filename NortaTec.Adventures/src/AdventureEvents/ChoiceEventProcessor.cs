/*
 * Handles a choice event by building a ChoiceEventResult, resetting the event and recording the
 * result in the context log. No choice logic runs at this point.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class ChoiceEventProcessor : AdventureEventProcessor<ChoiceEvent>
    {
        public override IAdventureEventResult Process(ChoiceEvent adventureEvent, IAdventureContext context)
        {                       
            var result = new ChoiceEventResult(adventureEvent);                                                    
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }        
    }
}
