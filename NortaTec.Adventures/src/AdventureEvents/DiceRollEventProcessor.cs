/*
 * Handles a dice roll in two passes. The first call, made while RollResults is null, dispatches a
 * visual roll when input is required and a system roll otherwise, then returns null. The callback
 * keeps only final results, stores them on the event and asks the context to process the current
 * event again. That call re-enters Process and reaches BuildResults, which picks the next event
 * from the roll total and can write the total to a target attribute.
 */
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class DiceRollEventProcessor : AdventureEventProcessor<DiceRollEvent>
    {
        public override IAdventureEventResult Process(DiceRollEvent adventureEvent, IAdventureContext context)
        {                        
            // Non-null RollResults means the roll already completed, so this call resolves it.
            if (adventureEvent.RollResults != null)
            {
                return BuildResults(adventureEvent, context);
            }

            return PerformDiceRoll(adventureEvent, context);
        }

        private IAdventureEventResult PerformDiceRoll(DiceRollEvent adventureEvent, IAdventureContext context)
        {                                    
            if (adventureEvent.InputRequired)
            {
                DiceSignals.VisualRoll.Dispatch(adventureEvent.RollConfiguration, r => RollComplete(r, adventureEvent, context), adventureEvent.RollResults);
            }
            else
            {
                DiceSignals.SystemRoll.Dispatch(adventureEvent.RollConfiguration, r => RollComplete(r, adventureEvent, context));
            }
            
            return null;
        }

        private void RollComplete(Data.AdventureModels.RollResults rollResults, DiceRollEvent adventureEvent, IAdventureContext context)
        {
            // Partial results are ignored, so processing resumes only once the roll is final.
            if (rollResults.IsPartialResults) return;
            adventureEvent.RollResults = rollResults;
            // Re-enters Process for this same event, which now has RollResults set.
            context.ProcessCurrentEvent();
        }

        private IAdventureEventResult BuildResults(DiceRollEvent adventureEvent, IAdventureContext context)
        {
            // The event's NextEventId is the fallback when no criterion matches the total.
            var nextEventId = adventureEvent.NextEventId;
            // Criteria are checked in order and the first match wins. With criteria for totals of
            // 10 or more and then 5 or more, a roll of 12 picks the first one.
            foreach (var criteria in adventureEvent.Criteria)
            {
                if (criteria.MeetsCriteria(adventureEvent.RollResults.TotalCount))
                {
                    nextEventId = criteria.NextEventId;
                    break;
                }
            }
                        
            // Check for Attribute Update
            if (string.IsNullOrEmpty(adventureEvent.Target) == false && string.IsNullOrEmpty(adventureEvent.Attribute) == false)
            {
                // The attribute is written only when both Target and Attribute are set and the
                // target resolves.
                var targetInstance = context.DetermineTarget(adventureEvent.Target);
                if (targetInstance != null)
                {
                    // Set Attribute Value with Roll Results;
                    targetInstance.SetAttribute(adventureEvent.Attribute, adventureEvent.RollResults.TotalCount);
                }                
            }

            var result = new DiceRollResult(adventureEvent) { NextEventId = nextEventId };
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }
    }
}
