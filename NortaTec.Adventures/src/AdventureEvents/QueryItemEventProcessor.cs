/*
 * Checks a target's items and sets NextEventId to SuccessEventId or FailEventId. When ItemName is
 * set, success needs that item on the target and, if ItemAttribute is also set, that attribute on
 * the item. When ItemName is empty, success needs any item that carries ItemAttribute. A missing
 * target counts as failure.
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
using System.Linq;

namespace NortaTec.Adventures.AdventureEvents
{
    public class QueryItemEventProcessor : AdventureEventProcessor<QueryItemEvent>
    {
        public override IAdventureEventResult Process(QueryItemEvent adventureEvent, IAdventureContext context)
        {
            var foundItem = false;
            var target = context.DetermineTarget(adventureEvent.Target);
            if (target != null)
            {
                if (!String.IsNullOrEmpty(adventureEvent.ItemName))
                {
                    // If the target lacks the named item, foundItem stays false and FailEventId is
                    // chosen.
                    var targetItem = target.GetItemOrNull(adventureEvent.ItemName);
                    if (targetItem != null)
                    {
                        if (!String.IsNullOrEmpty(adventureEvent.ItemAttribute))
                        {
                            foundItem = targetItem.HasAttribute(adventureEvent.ItemAttribute);
                        }
                        else
                        {
                            foundItem = true;
                        }
                    }
                }
                else if (target.Items != null)
                {
                    // This is reached only when ItemName is empty. A null Items list skips the
                    // check and leaves the query failed.
                    foundItem = target.Items.Any(t => t.HasAttribute(adventureEvent.ItemAttribute));
                }
            }
            else
            {
                Console.WriteLine("Invalid Target: " + adventureEvent.Target);
            }

            var result = new QueryItemEventResult(adventureEvent)
            {
                NextEventId = foundItem ? adventureEvent.SuccessEventId : adventureEvent.FailEventId
            };
            adventureEvent.Reset();
            context.Log.Record<QueryItemEventResult>(result);
            return result;
        }
    }
}
