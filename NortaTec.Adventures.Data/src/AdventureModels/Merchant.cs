/*
 * Plain data for a merchant: identity, description, image, the percentages it pays when buying
 * equipment or treasure, and the items it sells.
 */
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Merchant
    {
        public String Id { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public String ImagePath { get; set; }
        public float BuyEquipmentForPercent { get; set; }
        public float BuyTreasureForPercent { get; set; }
        public List<AdventureObject> ItemsToSell { get; set; }
    }
}
