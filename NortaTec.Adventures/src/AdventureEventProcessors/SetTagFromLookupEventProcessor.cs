/*
 * Resolves a target object and a named roll lookup table from the context, picks an integer key
 * from an attribute on another object or from the event's fixed key, and stores the table value
 * under that key as a string tag on the target. Each failure along the way is written to the
 * console and skips the tag write. The event is still reset, and a result is still recorded to the
 * context log and returned.
 */
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using System;

namespace NortaTec.Adventures.AdventureEventProcessors
{
    public class SetTagFromLookupEventProcessor : AdventureEventProcessor<SetTagFromLookupEvent>
    {
        public override IAdventureEventResult Process(SetTagFromLookupEvent adventureEvent, IAdventureContext context)
        {
            AdventureObject target = context.DetermineTarget(adventureEvent.Target);
            if(target != null)
            {
                IRollLookupTable lookup = context.GetLookupTable(adventureEvent.Lookup);
                if(lookup != null)
                {
                    int lookupKey = DetermineLookupKey(adventureEvent, context);
                    object lookupResult;
                    if(lookup.TryGetValue(lookupKey, out lookupResult))
                    {
                        target.Tags[adventureEvent.Key] = lookupResult.ToString();
                    }
                    else
                    {
                        Console.WriteLine("Lookup Key not found: " + lookupKey);
                    }
                }
                else
                {
                    Console.WriteLine("Invalid Lookup: " + adventureEvent.Lookup);
                }
            }
            else
            {
                Console.WriteLine("Invalid Target: " + adventureEvent.Target);
            }

            // Every path reaches this point, including the failures above, so a result is always
            // recorded and returned.
            var result = new SetTagFromLookupEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }

        private int DetermineLookupKey(SetTagFromLookupEvent adventureEvent, IAdventureContext context)
        {
            if(!String.IsNullOrEmpty(adventureEvent.LookupKeyTarget))
            {
                AdventureObject target = context.DetermineTarget(adventureEvent.LookupKeyTarget);
                if(target != null)
                {
                    // The cast truncates the float attribute toward zero, so 2.9 gives key 2 and
                    // -1.5 gives key -1.
                    return (int)target.GetAttributeValueOrZero(adventureEvent.LookupKeyAttribute);
                }
                else
                {
                    Console.WriteLine("Invalid LookupKey Target: " + adventureEvent.LookupKeyTarget);
                }
            }
            // Also reached when LookupKeyTarget is set but does not resolve, so the fixed
            // LookupKey is the fallback in that case too.
            return adventureEvent.LookupKey;
        }
    }
}
