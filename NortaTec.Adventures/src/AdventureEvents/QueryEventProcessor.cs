/*
 * Branches on a number. The value comes from a target, or from a target expression when one is
 * set, and the next event is taken from the first of the event's criteria that the value meets.
 * The value is the target itself when it is a float, the named attribute when it is an
 * AdventureObject, and 0 otherwise. With no target, or no matching criterion, DefaultNextEventId
 * is used.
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

namespace NortaTec.Adventures.AdventureEvents
{
    public class QueryEventProcessor : AdventureEventProcessor<QueryEvent>
    {
        public override IAdventureEventResult Process(QueryEvent adventureEvent, IAdventureContext context)
        {
            //Target Expression Overrides Fixed Target
            object target;
            if (String.IsNullOrEmpty(adventureEvent.TargetExp))
            {
                target = context.DetermineTarget(adventureEvent.Target);
            }
            else
            {
                var expression = new AdventureExpression(adventureEvent.TargetExp);
                target = expression.Evaluate(context);
            }

            var nextEventId = adventureEvent.DefaultNextEventId;
            if (target != null)
            {
                float value = 0;
                // Only a boxed float matches here. Other numeric types go to the AdventureObject
                // check, fail it and leave the value at 0.
                if (target is float)
                {
                    value = (float)target;
                }
                else
                {
                    var targetObject = target as AdventureObject;
                    if(targetObject != null)
                    {
                        value = targetObject.GetAttributeValueOrZero(adventureEvent.Attribute);
                    }
                    else
                    {
                        Console.WriteLine("Target is not AdventureObject or Float: " + target.GetType());
                    }
                }

                // Criteria are checked in list order and the first match wins, so any later
                // criteria that also match are ignored.
                foreach(var criteria in adventureEvent.Criteria)
                {
                    if (criteria.MeetsCriteria(value))
                    {
                        nextEventId = criteria.NextEventId;
                        break;
                    }
                }
                // This compares ids, so the message also prints when the matching criterion leads
                // to the same id as the default.
                if(nextEventId == adventureEvent.DefaultNextEventId)
                {
                    Console.WriteLine("Target value of {0} for attribute {1} does not meet any criteria", value, adventureEvent.Attribute);
                }
            }
            else
            {
                Console.WriteLine("Query Event Target not found: " + adventureEvent.Target);
            }

            var result = new QueryEventResult(adventureEvent)
            {
                NextEventId = nextEventId
            };
            adventureEvent.Reset();
            context.Log.Record<QueryEventResult>(result);
            return result;
        }
    }
}
