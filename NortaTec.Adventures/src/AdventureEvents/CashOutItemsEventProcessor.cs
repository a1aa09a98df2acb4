/*
 * Converts a character's items into gold, silver and copper coins. It picks either the items
 * flagged TREAS or every item, depending on the event's OnlyTreasure setting. For each item it
 * takes the GPV value times its QTY and splits the total into whole gold, tenths as silver and
 * hundredths as copper. It removes each processed item and gives the character only the coin
 * stacks that ended up above zero. The event is then reset, and a result is logged whether or not
 * anything was sold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.AdventureEvents
{
    public class CashOutItemsEventProcessor : AdventureEventProcessor<CashOutItemsEvent>
    {
        public override IAdventureEventResult Process(CashOutItemsEvent adventureEvent, IAdventureContext context)
        {
            Character character = context.Character;

            // Extract Currency from Character
            List<AdventureObject> charItems;
            // A fresh set of coin items is built on every call, so the totals start at zero and
            // nothing carries over between cash-outs. GPV holds the value in gold units, so one
            // silver is 0.1 gold and one copper is 0.01.
            Dictionary<string, AdventureObject> currency = new Dictionary<string, AdventureObject>()
            {
                { "Gold", new Item(){Name="Gold"} },
                { "Silver", new Item(){Name="Silver"} },
                { "Copper", new Item(){Name="Copper"} },
            };
            currency["Gold"].SetAttribute("GPV", 1f);
            currency["Gold"].SetAttribute("COIN", 1f);
            currency["Gold"].SetAttribute("QTY", 0);
                 
            currency["Silver"].SetAttribute("GPV", .1f);
            currency["Silver"].SetAttribute("COIN", 1f);
            currency["Silver"].SetAttribute("QTY", 0);

            currency["Copper"].SetAttribute("GPV", .01f);
            currency["Copper"].SetAttribute("COIN", 1f);
            currency["Copper"].SetAttribute("QTY", 0);            

            // FindAll builds a separate list, so the loop below never iterates character.Items
            // directly while RemoveItem runs.
            if (adventureEvent.OnlyTreasure)
            {
                charItems = character.Items.FindAll(t => t.HasAttribute("TREAS"));   
            }
            else
            {
                charItems = context.Character.Items.FindAll(t => true);             
            }            

            if (charItems.Count > 0)
            {
                // Gather Currency
                foreach(AdventureObject i in charItems)
                {
                    //Determine Value of Item                
                    float value = 0;
                    // An item with no QTY counts as a single unit, and an item with no GPV is
                    // worth 0. Such an item yields no coins but is still removed.
                    float qty = 1;
                    if (i.HasAttribute("QTY"))
                    {
                        qty = i.Attributes["QTY"].Value;
                    }
                    if (i.HasAttribute("GPV"))
                    {
                        value = i.Attributes["GPV"].Value * qty;
                    }
                    

                    // Convert Value to Smallest Coin Values
                    // Sell Items
                    float g = (float)Math.Truncate(value);
                    // Worked example: GPV 1.25 with QTY 1 gives value 1.25, so g = 1 and s =
                    // trunc(0.25 × 10) = 2. Then c = round((0.25 − 0.2) × 100) = 5, which is 1
                    // gold, 2 silver and 5 copper.
                    float s = (float)Math.Truncate((value - g) * 10);
                    // Round rather than Truncate absorbs float error in the remaining hundredths,
                    // such as 4.9999 becoming 5.
                    float c = (float)Math.Round((value - g - s / 10f) * 100f);
                    
                    if (g > 0) // Gold Value
                    {
                        float qtyTotal = currency["Gold"].GetAttributeValueOrZero("QTY");
                        currency["Gold"].SetAttribute("QTY", g + qtyTotal);
                    }

                    if (s > 0) // Silver Value
                    {                        
                        float qtyTotal = currency["Silver"].GetAttributeValueOrZero("QTY");
                        currency["Silver"].SetAttribute("QTY", s + qtyTotal);                        
                    }

                    if (c > 0) //Copper Value
                    {                        
                        float qtyTotal = currency["Copper"].GetAttributeValueOrZero("QTY");
                        currency["Copper"].SetAttribute("QTY", c + qtyTotal);                        
                    }

                    // The item is removed after its value is added, including items worth nothing.
                    character.RemoveItem(i);
                }

                // Zero-quantity denominations are filtered out, so the character never receives an
                // empty coin item. When no item qualified, this line is not reached and nothing is
                // acquired.
                character.AquireItems(currency.Values.Where(c => c.GetAttributeValueOrZero("QTY") > 0).ToList());
            }
            
            
            // The result is built before Reset so it reflects the event as it was processed.
            var result = new CashOutItemsEventResult(adventureEvent);                                                    
            adventureEvent.Reset();
            context.Log.Record(result);
            return result;
        }
    }
}
