/*
 * Carries out an UnAcquireItemsEvent by taking items away from a target. The target expression
 * selects an object, and the items expression is evaluated against that object. If that gives no
 * item and the target is a list, the items expression is evaluated against each element instead.
 * Each item found loses a quantity set by the event's mode, and with the Drop action a clone
 * holding that quantity is added to the current room. The total removed may be written to a result
 * attribute; it is also recorded in the result and logged, and the event is reset before
 * returning.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class UnAcquireItemsEventProcessor : AdventureEventProcessor<UnAcquireItemsEvent>
    {
        public override IAdventureEventResult Process(UnAcquireItemsEvent adventureEvent, IAdventureContext context)
        {
            int unAcquiredQty = 0;
            // A missing target, or one that is not an AdventureObject, is only logged. Processing
            // continues with a total of 0, so the result is still built and recorded.
            var target = new AdventureExpression(adventureEvent.TargetExp).Evaluate(context) as AdventureObject;
            if (target == null)
            {
                Console.WriteLine("Unable to find Target: " + adventureEvent.TargetExp);
            }
            else
            {
                // The item expression is tried against the target itself first. Only when that
                // gives no single item is the target treated as a list of holders.
                var singleItem = new AdventureExpression(adventureEvent.ItemsExp).EvaluateAgainstValue(target, context) as AdventureObject;
                if (singleItem != null)
                {
                    unAcquiredQty = ProcessSingleItem(target, singleItem, adventureEvent, context);
                }
                else if (target is IList<AdventureObject> list)
                {
                    unAcquiredQty = ProcessMultipleItems(list, adventureEvent, context);
                }
                else
                {
                    Console.WriteLine("Target is invalid Type: " + target.GetType());
                }
            }

            AssignResultValue(adventureEvent, unAcquiredQty, context);
            var result = new UnAcquireItemsResult(adventureEvent);
            result.UnAcquiredAmount = unAcquiredQty;
            // Reset runs after the result has been built from the event and given the removed
            // total.
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }

        private int ProcessMultipleItems(IList<AdventureObject> items, UnAcquireItemsEvent adventureEvent, IAdventureContext context)
        {
            int unAcquiredQty = 0;
            // Each element is a separate holder and the counts are summed. With mode All, holders
            // with 2 and 3 of the item give a total of 5.
            foreach (var target in items)
            {
                var singleItem = new AdventureExpression(adventureEvent.ItemsExp).EvaluateAgainstValue(target, context) as AdventureObject;
                if (singleItem != null)
                {
                    unAcquiredQty += ProcessSingleItem(target, singleItem, adventureEvent, context);
                }
            }
            return unAcquiredQty;
        }

        private int ProcessSingleItem(AdventureObject target, AdventureObject singleItem, UnAcquireItemsEvent adventureEvent, IAdventureContext context)
        {
            float itemQty = 0;
            var heldQty = target.GetQuantityOfItem(singleItem.Name);
            switch (adventureEvent.Mode)
            {
                case UnAcquireMode.UpTo:
                    // The requested quantity is capped at what is held, so Quantity 5 with 3 held
                    // removes 3. Set applies the same cap.
                    itemQty = Math.Min(adventureEvent.Quantity, heldQty);
                    break;
                case UnAcquireMode.All:
                    itemQty = heldQty;
                    break;
                case UnAcquireMode.Set:
                    itemQty = Math.Min(adventureEvent.Quantity, heldQty);
                    break;
                default:
                    Console.WriteLine("Invalid UnAquireMode: " + adventureEvent.Mode);
                    break;
            }

            switch (adventureEvent.Action)
            {
                case UnAcquireAction.Destroy:
                    // The cast truncates toward zero, so a quantity of 2.9 removes 2.
                    target.RemoveItemQuantity(singleItem.Name, (int)itemQty);
                    break;
                case UnAcquireAction.Drop:
                    target.RemoveItemQuantity(singleItem.Name, (int)itemQty);
                    var clone = singleItem.Clone();
                    clone.SetAttribute("QTY", itemQty);
                    context.CurrentRoom.AquireItems(new List<AdventureObject>() { clone });
                    break;
                default:
                    Console.WriteLine("Invalid UnAcquireAction: " + adventureEvent.Action);
                    // An unknown action counts as nothing removed, even though a quantity was
                    // computed above.
                    itemQty = 0;
                    break;
            }
            // The reported count is truncated the same way as the removal, so 2.9 is reported as
            // 2.
            return (int)itemQty;
        }

        void AssignResultValue(UnAcquireItemsEvent adventureEvent, int unacquiredAmount, IAdventureContext context)
        {
            // With no result expression nothing is assigned, and a result target that is not an
            // AdventureObject is ignored.
            if (!String.IsNullOrEmpty(adventureEvent.ResultTargetExp))
            {
                var target = new AdventureExpression(adventureEvent.ResultTargetExp).Evaluate(context) as AdventureObject;
                if (target != null)
                {
                    target.SetAttribute(adventureEvent.ResultAttribute, unacquiredAmount);
                }
            }
        }
    }
}
