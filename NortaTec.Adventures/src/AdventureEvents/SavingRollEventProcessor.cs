/*
 * Resolves a saving roll event in two passes. The first Process call finds no roll results and
 * either asks the user to interact or dispatches a system dice roll, whose callback stores the
 * results and calls ProcessCurrentEvent on the context. A later Process call sees the stored
 * results and scores them. Scoring may clear the results and roll again while reroll attempts
 * remain; otherwise it applies poison, awards AP, writes the roll total to an optional target,
 * resets the event and logs the result.
 */
using System;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class SavingRollEventProcessor : AdventureEventProcessor<SavingRollEvent>
    {
        public override IAdventureEventResult Process(SavingRollEvent adventureEvent, IAdventureContext context)
        {
            // Stored RollResults mark the scoring pass; while they are null a roll is still owed.
            if (adventureEvent.RollResults != null)
            {
                return BuildResults(adventureEvent, context);
            }
            return PerformSavingRoll(adventureEvent, context);
        }

        IAdventureEventResult PerformSavingRoll(SavingRollEvent adventureEvent, IAdventureContext context)
        {
            if (adventureEvent.InputRequired)
            {
                AdventureSignals.RequestUserInteraction.Dispatch(context);
            }
            else
            {
                DiceSignals.SystemRoll.Dispatch(adventureEvent.RollConfiguration, r => RollComplete(r, adventureEvent, context), null);
            }
            // Null tells the caller there is no outcome yet; the outcome comes from a later
            // Process call once results are on the event.
            return null;
        }

        void RollComplete(RollResults rollResults, SavingRollEvent adventureEvent, IAdventureContext context)
        {            
            // Storing the roll before calling ProcessCurrentEvent is what makes the next Process
            // call on this event take the BuildResults branch.
            adventureEvent.RollResults = rollResults;
            context.ProcessCurrentEvent();
        }

        IAdventureEventResult BuildResults(SavingRollEvent adventureEvent, IAdventureContext context)
        {
            if (adventureEvent.InputRequired)
            {
                AdventureSignals.UserInteractionComplete.Dispatch(context);
            }
            var hitTarget = adventureEvent.ToHit;
            var attributeValue = context.Character.GetAttributeValueOrZero(adventureEvent.Attribute);
            // A roll below MinimumNeeded fails whatever the attribute. Otherwise the attribute is
            // added: with ToHit 20 and attribute 12, a total of 9 gives 21 and succeeds, while a
            // total of 7 gives 19 and fails.
            var success = adventureEvent.RollResults.TotalCount >= SavingRollEvent.MinimumNeeded && attributeValue + adventureEvent.RollResults.TotalCount >= hitTarget;

            // Only a failure whose roll still met MinimumNeeded can be rerolled, and only while
            // ReRollAttempts is below the REROLL attribute, so REROLL 2 allows two extra rolls.
            if (
                !success
                && adventureEvent.RollResults.TotalCount >= SavingRollEvent.MinimumNeeded
                && adventureEvent.ReRollAttempts < context.Character.GetAttributeValueOrZero("REROLL"))
            {
                adventureEvent.ReRollAttempts++;
                // Clearing the results sends the event back through the first pass; the null
                // returned again means the outcome is pending.
                adventureEvent.RollResults = null;
                return PerformSavingRoll(adventureEvent, context);
            }
            // Poison, AP and the result value are applied on success and failure alike.
            ApplySavingRollPoison(context);
            AssignSavingRollAPToPlayer(adventureEvent, context);
            AssignResultValue(adventureEvent, context);
            var result = new SavingRollResult(adventureEvent);
            result.Success = success;
            result.NextEventId = success ? adventureEvent.SuccessEventId : adventureEvent.FailEventId;
            // Reset comes only after the AP, the result value and the next event id have been read
            // from the event.
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }

        void ApplySavingRollPoison(IAdventureContext context)
        {
            //handle SRPoison, adjust the users con if needed
            if (
                context.Character.IsAttributeFlagTrue("SRPOISON")
                && !context.Character.IsAttributeFlagTrue("IMMUNE")
               )
            {
                context.Character.ModifyAttribute("CON", -1);
            }
        }

        void AssignResultValue(SavingRollEvent adventureEvent, IAdventureContext context)
        {
            // With no ResultTarget, or one that DetermineTarget cannot resolve, the roll total is
            // not stored anywhere.
            if (!String.IsNullOrEmpty(adventureEvent.ResultTarget))
            {
                var target = context.DetermineTarget(adventureEvent.ResultTarget);
                if (target != null)
                {
                    target.SetAttribute(adventureEvent.ResultAttribute, adventureEvent.RollResults.TotalCount);
                }
            }
        }

        private void AssignSavingRollAPToPlayer(SavingRollEvent adventureEvent, IAdventureContext context)
        {
            // AP scale with the event level: level 3 with a total of 8 adds 24 to the base AP
            // attribute.
            var savingRollAps = adventureEvent.Level * adventureEvent.RollResults.TotalCount;
            context.Character.ModifyBaseAttribute("AP", savingRollAps);
        }
    }
}
