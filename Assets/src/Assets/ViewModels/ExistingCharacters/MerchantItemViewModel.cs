/*
 * Builds a purchase row for one merchant item with a single Buy command priced when the row is
 * created.
 */
using Assets.ViewModels.AdventureRunner;
using NortaTec.Adventures.Data.AdventureModels;
using SimpleBind.EventBinding;
using System;

namespace Assets.ViewModels.ExistingCharacters
{
    public class MerchantItemViewModel : BaseItemViewModel
    {
        private int m_cost;

        public MerchantItemViewModel(AdventureObject item, Merchant merchant, Action<AdventureObject, int> buyItemAction)
        {
            InitializeItem(item);
            // Only GPV counts, rounded up (2.1 gives 3). QTY is ignored because BuyItem always
            // hands over a single unit.
            m_cost =   (int)Math.Ceiling(item.GetAttributeValueOrZero("GPV"));
            string costTxt = string.Format("Buy for {0}", m_cost);
            CommandList.Add(new Command(costTxt, () => buyItemAction.Invoke(Item, m_cost)));
        }
    }
}
