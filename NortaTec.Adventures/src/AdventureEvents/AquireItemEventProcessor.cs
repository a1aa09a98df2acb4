/*
 * Moves or copies items into a target object as an adventure event, in two phases. The first pass
 * takes items from a source object's inventory (all of them, or those matching a name) or from an
 * expression that evaluates to a single item, and adjusts their QTY attribute by the event's
 * Quantity. If everything fits, or nothing could be attempted, the event completes at once. If
 * some items do not fit and the target is a Character, ItemsDoNotFit is dispatched with a callback
 * and null is returned. The callback marks the event Complete so that the next Process call for it
 * takes the completion branch.
 */
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using System;
using System.Linq;
using System.Collections.Generic;

namespace NortaTec.Adventures.AdventureEvents
{
    public class AquireItemEventProcessor : AdventureEventProcessor<AquireItemEvent>
    {
        #region Public
        public override NortaTec.Adventures.Data.AdventureModels.Interfaces.IAdventureEventResult Process(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            // Branches on the event's phase. A Started event yields null with nothing recorded,
            // and so does any unlisted state, after a console message.
            switch(adventureEvent.ProcessingingState)
            {
                case AdventureEventState.NotStarted:
                    return BeginProcessing(adventureEvent, context);
                case AdventureEventState.Complete:
                    return CompleteProcess(adventureEvent, context);
                case AdventureEventState.Started:
                    return null;
                default:
                    Console.WriteLine("Unexpected adventure event state while processing acquire items event.");
                    return null;
            }
        }
        #endregion

        #region Private
        private IAdventureEventResult BeginProcessing(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            AcquireItemsResult acquireItemsResult = null;
            AdventureObject target = context.DetermineTarget(adventureEvent.Target, adventureEvent.TargetId);
            if(target != null)
            {
                // ItemExp takes priority: when it is set, From and the item name are ignored
                // entirely.
                if (String.IsNullOrEmpty(adventureEvent.ItemExp))
                {
                    AdventureObject from = context.DetermineTarget(adventureEvent.From);
                    if (from != null)
                    {
                        string itemName = DetermineItemName(adventureEvent, context);
                        // A null or empty name transfers every item From holds. This includes a
                        // name tag that is missing on ItemNameTarget.
                        if (String.IsNullOrEmpty(itemName))
                        {
                            acquireItemsResult = AquireAllItemsFromTarget(from, target, adventureEvent.Copy, adventureEvent.Quantity);
                        }
                        else
                        {
                            acquireItemsResult = AquireNamedItemFromTarget(itemName, from, target, adventureEvent.Copy, adventureEvent.Quantity);
                        }
                    }
                    else
                    {
                        Console.WriteLine("Invalid From: " + adventureEvent.From);
                    }
                }
                else
                {
                    var expression = new AdventureExpression(adventureEvent.ItemExp);
                    AdventureObject item = expression.Evaluate(context) as AdventureObject;
                    if(item != null)
                    {
                        // The evaluated item is cloned rather than removed from anywhere, and QTY
                        // on the clone is set straight to Quantity, even when Quantity is 0.
                        AdventureObject itemCopy = item.Clone() as AdventureObject;
                        itemCopy.SetAttribute("QTY", (float)adventureEvent.Quantity);
                        acquireItemsResult = target.AquireItems(new List<AdventureObject>(){itemCopy});
                    }
                    else
                    {
                        Console.WriteLine("Unable To Evaluate to Item: " + adventureEvent.ItemExp);
                    }
                }
            }
            else
            {
                Console.WriteLine("Invalid Target: " + adventureEvent.Target);
            }

            // A null result covers every failure above (bad target, From or expression), so those
            // cases still complete and record a result.
            if(acquireItemsResult == null || !acquireItemsResult.NotAcquiredItems.Any())
            {
                return CompleteProcess(adventureEvent, context);
            }
            else
            {
                Character character = target as Character;
                if (character != null)
                {
                    // The event stays unfinished until a listener invokes this callback, which
                    // then drives completion through ResolveProcess.
                    NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ItemsDoNotFit.Dispatch(character, acquireItemsResult, (AcquireItemsResult r) => ResolveProcess(adventureEvent, context, r));
                }
            }
            return null;
        }

        /// <summary>
        /// The only place in this processor that creates, records and returns a result.
        /// </summary>
        private IAdventureEventResult CompleteProcess(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            var result = new AquireItemEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record(result);

            return result;
        }

        private void ResolveProcess(AquireItemEvent acquireItemEvent, IAdventureContext context, AcquireItemsResult acquiredItemsResult)
        {
            // Setting Complete first makes the Process call for this event take the
            // CompleteProcess branch instead of starting over.
            acquireItemEvent.ProcessingingState = AdventureEventState.Complete;
            context.ProcessCurrentEvent();
        }

        private AcquireItemsResult AquireNamedItemFromTarget(string itemName, AdventureObject from, AdventureObject target, bool copy, int quantity)
        {
            // The name match ignores case under the invariant culture and may select several items
            // or none; an empty list still goes to AquireItems.
            List<AdventureObject> adventureObjectsToAquire = from.Items.FindAll(t => t.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase));
            // Copy clones the matches and leaves From untouched. Otherwise the matches are removed
            // from From before the target is asked to take them.
            if(copy)
            {
                adventureObjectsToAquire = adventureObjectsToAquire.Select(t => t.Clone() as AdventureObject).ToList();
            }
            else
            {
                from.RemoveItems(adventureObjectsToAquire);
            }

			// QTY is scaled, and a missing or zero QTY counts as 1. An item with QTY 3 and
			// Quantity 2 becomes 6, and one with no QTY becomes 2. Quantity 0 leaves QTY as it
			// was.
			if(quantity != 0)
			{
                foreach(AdventureObject a in adventureObjectsToAquire)
                {
                    float originalQuantity = Math.Max(a.GetAttributeValueOrZero("QTY"), 1.0f);
                    a.SetAttribute("QTY", quantity * originalQuantity);
                }
			}

            return target.AquireItems(adventureObjectsToAquire);
        }

        private static AcquireItemsResult AquireAllItemsFromTarget(AdventureObject from, AdventureObject target, bool copy, int quantity)
        {
            List<AdventureObject> adventureObjectsToAquire = from.Items.ToList();
            if(copy)
            {
                adventureObjectsToAquire = adventureObjectsToAquire.Select(t => t.Clone() as AdventureObject).ToList();
            }
            else
            {
                from.RemoveItems(adventureObjectsToAquire);
            }

			if(quantity != 0)
			{
                foreach(AdventureObject a in adventureObjectsToAquire)
                {
                    // Unlike the named path, QTY is replaced rather than scaled, so an item with
                    // QTY 3 and Quantity 2 ends at 2.
                    a.SetAttribute("QTY", (float)quantity);
                }
			}

            return target.AquireItems(adventureObjectsToAquire);
        }

        private string DetermineItemName(AquireItemEvent adventureEvent, IAdventureContext context)
        {
            // An explicit ItemName wins over the tag lookup. A null return means no name, which
            // selects the all-items path.
            if(!String.IsNullOrEmpty(adventureEvent.ItemName))
            {
                return adventureEvent.ItemName;
            }
            if(!String.IsNullOrEmpty(adventureEvent.ItemNameTarget))
            {
                AdventureObject target = context.DetermineTarget(adventureEvent.ItemNameTarget);
                if(target != null)
                {
                    return target.GetTagOrNull(adventureEvent.ItemNameKey);
                }
            }
            return null;
        }
        #endregion
    }
}
