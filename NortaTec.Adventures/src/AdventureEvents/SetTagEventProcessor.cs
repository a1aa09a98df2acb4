/*
 * Writes a string tag onto an adventure object, with both the target and the value taken either
 * from fixed fields or from an evaluated AdventureExpression.
 */
using System;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class SetTagEventProcessor : AdventureEventProcessor<SetTagEvent>
    {
        public override IAdventureEventResult Process(SetTagEvent adventureEvent, IAdventureContext context)
        {
            // A non-empty TargetExp wins over Target; an expression that evaluates to something
            // other than an AdventureObject yields null through the as cast.
            var target = String.IsNullOrEmpty(adventureEvent.TargetExp)
                ? context.DetermineTarget(adventureEvent.Target)
                : new AdventureExpression(adventureEvent.TargetExp).Evaluate(context) as AdventureObject;
            if (target != null)
            {
                var value = String.IsNullOrEmpty(adventureEvent.ValueExp)
                   ? adventureEvent.Value
                   : new AdventureExpression(adventureEvent.ValueExp).Evaluate(context);
                // The indexer overwrites any existing tag with the same key, and the value is
                // stored as its ToString text.
                target.Tags[adventureEvent.Key] = value.ToString();
            }
            else
            {
                // A missing target is only reported to the console; the event is still reset,
                // logged and returned as a result.
                Console.WriteLine("Invalid Target: " + adventureEvent.Target);
            }
            
            var result = new SetTagEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }
    }
}
