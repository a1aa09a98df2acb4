/*
 * Gathers every item with a COIN attribute from the context's character, adds up their value as
 * GPV times QTY, removes them, and gives one share of that total back as newly made Gold, Silver
 * and Copper items. The number of shares is DetermineAmount plus one, and DetermineAmount reads
 * either the event's fixed Amount or an attribute of another target. The result is logged whether
 * or not the character held any coins.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaTec.Adventures.AdventureEvents
{
    public class DivideGoldEventProcessor : AdventureEventProcessor<DivideGoldEvent>
    {
        public override IAdventureEventResult Process(DivideGoldEvent adventureEvent, IAdventureContext context)
        {
            Character character = context.Character;

            // FindAll builds a separate list, so removing coins from the character inside the loop
            // below does not disturb the loop.
            List<AdventureObject> coins = character.Items.FindAll(t => t.HasAttribute("COIN"));
            float totalValue = 0;

            if(coins.Count > 0)
            {
                foreach(AdventureObject coin in coins)
                {
                    // A missing GPV or QTY reads as zero, so such a coin adds nothing to the total
                    // but is still removed; for example, three coins of GPV 0.1 and QTY 1 add 0.3.
                    totalValue += coin.GetAttributeValueOrZero("GPV") * coin.GetAttributeValueOrZero("QTY");
                    character.RemoveItem(coin);
                }

                // The amount plus one is the number of shares. With Amount 3 the total is split
                // four ways, and only one of those shares is given back here; the other shares are
                // not given to anyone in this method.
                float multiplyer = DetermineAmount(adventureEvent, context) + 1;
                float amount = totalValue / multiplyer;
                Dictionary<string, AdventureObject> coinLookup = new Dictionary<string, AdventureObject>
                {
                    { "Gold", new Item { Name = "Gold" } },
                    { "Silver", new Item { Name = "Silver" } },
                    { "Copper", new Item { Name = "Copper" } }
                };

                // Each new coin starts at QTY 0, so the existing quantities read below are 0. Coin
                // types still at 0 are filtered out before they are given.
                coinLookup["Gold"].SetAttribute("GPV", 1f);
                coinLookup["Gold"].SetAttribute("COIN", 1f);
                coinLookup["Gold"].SetAttribute("QTY", 0f);

                coinLookup["Silver"].SetAttribute("GPV", 0.1f);
                coinLookup["Silver"].SetAttribute("COIN", 1f);
                coinLookup["Silver"].SetAttribute("QTY", 0f);

                coinLookup["Copper"].SetAttribute("GPV", 0.01f);
                coinLookup["Copper"].SetAttribute("COIN", 1f);
                coinLookup["Copper"].SetAttribute("QTY", 0f);

                // The share is split into whole gold, then tenths as silver, then hundredths as
                // copper rounded to one decimal. For a share of 0.3333 this gives gold 0, silver
                // trunc(3.333) = 3 and copper round(0.333, 1) * 10 = 3. Value below one copper is
                // dropped.
                var goldAmount = (float)Math.Truncate(amount);
                var silverAmount = (float)Math.Truncate((amount - goldAmount) * 10);
                var copperAmount = (float)(Math.Round((amount - goldAmount) * 10 - silverAmount, 1, MidpointRounding.AwayFromZero) * 10);
                if (goldAmount > 0)
                {
                    float existingGoldAmount = coinLookup["Gold"].GetAttributeValueOrZero("QTY");
                    coinLookup["Gold"].SetAttribute("QTY",goldAmount + existingGoldAmount);
                }

                if (silverAmount > 0)
                {
                    float existingSilverAmount = coinLookup["Silver"].GetAttributeValueOrZero("QTY");
                    coinLookup["Silver"].SetAttribute("QTY", silverAmount + existingSilverAmount);
                }

                if (copperAmount > 0)
                {
                    float existingCopperAmount = coinLookup["Copper"].GetAttributeValueOrZero("QTY");
                    coinLookup["Copper"].SetAttribute("QTY", copperAmount + existingCopperAmount);
                }

                // Only coin types with a positive quantity are given, so a share under one copper
                // gives the character nothing.
                character.AquireItems(coinLookup.Values.Where(c => c.GetAttributeValueOrZero("QTY") > 0).ToList());
            }
            var result = new DivideGoldEventResult(adventureEvent);
            adventureEvent.Reset();
            context.Log.Record<DivideGoldEventResult>(result);

            return result;
        }

        /// <summary>
        /// Returns the fixed Amount when no AmountTarget is set, and otherwise the AmountAttribute
        /// of the resolved target, which reads 0 if the attribute is missing. It falls back to
        /// Amount, with a console message, when the target can't be found.
        /// </summary>
        private float DetermineAmount(DivideGoldEvent adventureEvent, IAdventureContext context)
        {
            if (String.IsNullOrEmpty(adventureEvent.AmountTarget))
            {
                return adventureEvent.Amount;
            }

            var target = context.DetermineTarget(adventureEvent.AmountTarget,adventureEvent.AmountTargetId);
            if(target != null)
            {
                return target.GetAttributeValueOrZero(adventureEvent.AmountAttribute);
            }
            Console.WriteLine("Invalid Target in Modify Attribute: " + adventureEvent.AmountTarget);
            return adventureEvent.Amount;
        }
    }
}
