/*
 * Finishes an adventure. On a Success status it marks completion on the character, and in every
 * case it resets the event and logs a CompleteAdventureResult.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CompleteAdventureEventProcessor : AdventureEventProcessor<CompleteAdventureEvent>
    {
        public override IAdventureEventResult Process(CompleteAdventureEvent adventureEvent, IAdventureContext context)
        {
            if (adventureEvent.Status == CompleteAdventureStatus.Success)
            {                                                
                // For an adventure whose Id is "cave", this modifies the character's base
                // attribute "AdventureComplete.cave" by 1 on each successful completion.
                context.Character.ModifyBaseAttribute($"AdventureComplete.{context.Adventure.Id}", 1f);
            }

            var result = new CompleteAdventureResult(adventureEvent);            
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }
    }
}
