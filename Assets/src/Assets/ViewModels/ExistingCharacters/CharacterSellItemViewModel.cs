/*
 * Builds a sale row for one of the character's items with a single Sell command whose price is
 * fixed when the row is created.
 */
using Assets.ViewModels.AdventureRunner;
using NortaTec.Adventures.Data.AdventureModels;
using SimpleBind.EventBinding;
using System;

namespace Assets.ViewModels.ExistingCharacters
{
    public class CharacterSellItemViewModel : BaseItemViewModel
    {
        private int m_cost;
       
        public CharacterSellItemViewModel(AdventureObject item, Merchant merchant, Action<AdventureObject, int> sellItemAction)
        {
            InitializeItem(item);

            // Example: GPV 10, QTY 3 and a 0.25 treasure percentage give floor(7.5) = 7. EQUIP
            // items use the equipment percentage instead.
            float merchantBuyPercentage = item.HasAttribute("EQUIP") ? merchant.BuyEquipmentForPercent : merchant.BuyTreasureForPercent;
            m_cost =  (int)Math.Floor(item.GetAttributeValueOrZero("GPV") * item.GetAttributeValueOrZero("QTY") * merchantBuyPercentage);

            string costTxt = string.Format("Sell for {0}", m_cost);
            CommandList.Add(new Command(costTxt, () => sellItemAction.Invoke(Item, m_cost)));
        }
    }
}
