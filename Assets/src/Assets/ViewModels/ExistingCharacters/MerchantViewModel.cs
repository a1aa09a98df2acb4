/*
 * Runs the merchant screen. It lists the merchant's goods as buy rows and the character's
 * unequipped, non-coin items as sell rows, and it tracks the character's gold and inventory size.
 * Buying and selling are callbacks handed to each row. They change the character's items, keep
 * CharactersItems in step, recompute gold and sizes, and save the character. Gold is not a stored
 * number: it is the sum of QTY times GPV over COIN items, so paying and receiving mean removing
 * and adding coin quantities.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.Signals;
using UnityEngine;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.Dialogs;
using system = System;

namespace Assets.ViewModels.ExistingCharacters
{
    public class MerchantViewModel
    {
        private Action m_goBackAction;

        public MerchantViewModel(Character character, Merchant merchant,Action goBackAction)
        {
            m_goBackAction = goBackAction;
            Character = character;
            Merchant = merchant;
            BuildMerchantsItems();
            BuildCharacterItems();
            UpdateCurrentGold();
            UpdateInventorySizeValues();
        }

        public string CharacterImagePath { get { return Character.ImagePath; } }
        public string MerchantImagePath { get { return Merchant.ImagePath; } }

        public int CurrentGold { get; private set; }

        public  int CurrentInventorySize { get;  private set; }
        public int MaxInventorySize { get; private set; }
        
        public Character Character { get; private set; }
        public Merchant Merchant { get; private set; }
        public ObservableCollection<MerchantItemViewModel> MerchantsItems { get; private set; }
        public ObservableCollection<CharacterSellItemViewModel> CharactersItems { get; private set; }

        private void UpdateCurrentGold()
        {
            CurrentGold = 0;
            foreach (var item in Character.Items)
            {
                if (item.HasAttribute("COIN"))
                {
                    // Each coin stack adds floor(QTY*GPV), so 25 coins at GPV 0.1 add 2 and
                    // fractional value is dropped per stack.
                    CurrentGold += (int)system.Math.Floor(item.GetAttributeValueOrZero("QTY")*item.GetAttributeValueOrZero("GPV"));
                }
            }
        }

        public void GoBack()
        {
            m_goBackAction.TryExecute();
        }
        
        private void BuildMerchantsItems()
        {
            MerchantsItems = new ObservableCollection<MerchantItemViewModel>();
            foreach (var itemForSale in Merchant.ItemsToSell)
            {
                MerchantsItems.Add(new MerchantItemViewModel(itemForSale, Merchant, BuyItem));
            }
        }

        private void BuildCharacterItems()
        {
            CharactersItems = new ObservableCollection<CharacterSellItemViewModel>();
            foreach (var item in Character.Items)
            {
                // Coins and equipped items are not offered for sale. Later purchases are appended
                // in BuyItem rather than by rebuilding this list.
                if (!item.IsAttributeFlagTrue("EQUIPD") && !item.HasAttribute("COIN"))
                {
                    CharactersItems.Add(new CharacterSellItemViewModel(item, Merchant, SellItem));
                }
            }
        }

        private void UpdateInventorySizeValues()
        {
            CurrentInventorySize = (int)Character.GetAttributeValueOrZero("INVCURRSIZE");
            MaxInventorySize = (int)Character.GetAttributeValueOrZero("INVMAXSIZE");
        }

        private  void BuyItem(AdventureObject item,  int cost)
        {
            // Relies on the cached CurrentGold, which is recomputed after every buy and sell.
            if (CurrentGold >= cost)
            {
                // The clone keeps the merchant's stock object away from the character, and exactly
                // one unit is bought per click whatever the stock quantity.
                AdventureObject objectToAdd = item.Clone();
                objectToAdd.SetAttribute("QTY", 1f);

                // The item is added before payment. If it is refused, nothing is charged and a
                // dialog reports the lack of space.
                var aquireResult = Character.AquireItems(new AdventureObject[] {objectToAdd});
                if ((aquireResult.NotAcquiredItems.Any()) || (!aquireResult.AcquiredItems.Any()))
                {   
                    ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Hoarder!", "You Aint Got the Space!"));
                    return;
                }
                // A payment that falls short is only logged, and the item is kept.
                var goldCoveredCost = SpendGold(cost);
                if (!goldCoveredCost)
                {
                    Debug.LogError("Merchant Buy Error: SpendGold did not cover full cost of item");
                }
                UpdateCurrentGold();
                // The new row wraps the clone now held by the character, so selling it later
                // removes that same object.
                CharactersItems.Add(new CharacterSellItemViewModel(objectToAdd, Merchant, SellItem));
                UpdateInventorySizeValues();
                SaveCharacter();
            }
            else
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Too Poor!", "You Aint Got the Gold!"));
            }
        }

        private void SellItem(AdventureObject item, int cost)
        {
            // Removal comes first, and gold is paid only if it succeeded. Gold is recomputed in
            // both branches.
            bool removedSuccessfully = Character.RemoveItem(item);
            if (removedSuccessfully)
            {
                var itemViewModelToRemove = CharactersItems.FirstOrDefault(t => t.Item == item);
                // With no matching row, FirstOrDefault gives null and Remove simply returns false.
                CharactersItems.Remove(itemViewModelToRemove);
                AquireGold(cost);
                UpdateInventorySizeValues();
                SaveCharacter();
            }
            else
            {
                ViewSignals.ShowDialog.Dispatch(new OkDialogViewModel("Error", "There was a problem letting go of your item!"));
            }
            UpdateCurrentGold();
        }

        private void AquireGold(int cost)
        {
            // Received money goes only to the item named exactly "Gold". If none exists, a new
            // COIN item with GPV 1 is created holding the amount.
            var goldItem = Character.Items.FirstOrDefault(t => t.Name == "Gold");
            if (goldItem == null)
            {
                goldItem = new AdventureObject()
                {
                   Name =  "Gold",
                };
                goldItem.SetAttribute("GPV", 1f); //gold per value of itself
                goldItem.SetAttribute("COIN", true);
                goldItem.SetAttribute("QTY", cost);
                Character.AquireItems( new AdventureObject[]{goldItem});
            }
            else
            {
                goldItem.ModifyAttribute("QTY", cost);
            }
        }

        /// <summary>
        /// Pays from coin stacks in order of lowest GPV first. Example, cost 5 with a GPV 0.1 stack
        /// of 20 and a GPV 1 stack: ceil(5/0.1) = 50 is asked for, 20 are removed and pay floor(2)
        /// = 2, leaving 3. Then 3 are taken from the GPV 1 stack and the cost is met.
        /// </summary>
        private bool SpendGold(int cost)
        {
            int goldRequired = cost;

            var currencyItems = 
                Character.Items
                  .Where(t => t.HasAttribute("COIN"))
                .OrderBy(t => t.GetAttributeValueOrZero("GPV"));

            foreach (var currencyItem in currencyItems)
            {
                int currentCurrencyBasicQuantity = (int)Math.Ceiling((goldRequired / currencyItem.GetAttributeValueOrZero("GPV")));
                int removedQuantity = Character.RemoveItemQuantity(currencyItem.Name, currentCurrencyBasicQuantity);
                 goldRequired -= (int)Math.Floor(removedQuantity * currencyItem.GetAttributeValueOrZero("GPV"));
                if (goldRequired <= 0)
                {
                    // Overpayment is returned as Gold: needing 10 and removing one GPV 15 coin
                    // leaves -5, so 5 Gold is added.
                    if (goldRequired < 0)
                    {
                        AquireGold(-goldRequired);
                    }
                    return true;
                }
            }

            // Reached when the stacks run out before the cost is met; coins already removed stay
            // removed.
            return false;
        }

        private void SaveCharacter()
        {
            Provider.Get<IDataPersistanceSystem>().Save(Character);
        }
    }
}
