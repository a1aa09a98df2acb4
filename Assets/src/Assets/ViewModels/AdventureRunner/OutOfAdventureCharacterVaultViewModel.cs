/*
 * Shows the items stored in a character's vault, reusing the character inventory base class but
 * reading from the vault instead of the character's own items. Initialize assigns m_vault before
 * InitializeCharacter, so the overrides that read it (BuildInventory, UpdateInventorySizeValues
 * and RegisterSignals) have it available. BuildInventory sorts vault items into Treasures and
 * Inventory. The vault's ItemRemoved event then removes matching rows and refreshes the counts.
 * Navigation to the inventory and merchant screens goes through NavigationSignals and passes the
 * same back action along.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using System;
using System.Linq;

using NortaTec.Adventures.Signals;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using UnityEngine;

using Assets.ViewModels.Dialogs;
using Assets.Signals;
using Assets.ViewModels.ExistingCharacters;

namespace Assets.ViewModels.AdventureRunner
{
    public class OutOfAdventureCharacterVaultViewModel : CharacterInventoryViewModel
    {
        Action m_goBackAction;
        CharacterVault m_vault;

        public OutOfAdventureCharacterVaultViewModel()
        {
        }
        
        public OutOfAdventureCharacterVaultViewModel Initialize(Character character, Action goBackAction)
        {
            m_goBackAction = goBackAction;
            m_vault = character.Vault;
            InitializeCharacter(character);
            ImagePath = m_vault.ImagePath;
            return this;
        }

        protected override void RegisterSignals()
        {
            // Only removal is listened for, so items added to the vault elsewhere do not show
            // until BuildInventory runs again.
            m_vault.ItemRemoved.AddWeakListener(ItemRemovedHandler);
        }

        private void ItemRemovedHandler(AdventureObject item)
        {
            // Matches by reference, checking Inventory first and then Treasures. An item found in
            // neither list is logged as an error, and the size values are still refreshed.
            var itemViewModel = Inventory.FirstOrDefault(t => t.Item == item);
            if (itemViewModel != null)
            {
                Inventory.Remove(itemViewModel);
            }
            else
            {
                itemViewModel = Treasures.FirstOrDefault(t => t.Item == item);
                if (itemViewModel != null)
                {

                    Treasures.Remove(itemViewModel);
                }
                else
                {
                    Debug.LogError("Unable to remove itemViewModel from Vault");
                }
            }

            UpdateInventorySizeValues();
        }

        /// <summary>
        /// Rebuilds both lists from scratch. COIN or TREAS items go to Treasures, and of the rest
        /// any item carrying EQUIPD is left out, so an item with both COIN and EQUIPD still shows
        /// as treasure. A null vault skips the size update as well.
        /// </summary>
        protected override void BuildInventory()
        {
            Console.Write("BuildInventory");
            ClearInventory();
            if (m_vault != null)
            {
                if (m_vault.Items != null && m_vault.Items.Any())
                {
                    foreach (var item in m_vault.Items)
                    {
                        if (item.HasAttribute("COIN") || item.HasAttribute("TREAS"))
                        {

                            Treasures.Add(BuildTreasureInventoryItem(item));

                        }
                        else if (!item.HasAttribute("EQUIPD"))
                        {
                            
                            Inventory.Add(BuildEquipmentInventoryItem(item));
                        }

                    }
                }

                UpdateInventorySizeValues();
            }
        }

        protected override void UpdateInventorySizeValues()
        {
            // Capacity comes from the vault's own counters, not from the character's inventory
            // attributes.
            CurrentInventorySize = m_vault.UsedCapacity;
            MaxInventorySize = m_vault.TotalCapacity;

            // The empty string hides the placeholder once the list holds at least one row.
            NoInventoryText = Inventory.Count == 0 ? "No items in your Vault!" : string.Empty;
            NoTreasuresText = Treasures.Count == 0 ? "No treasure in your Vault!" : string.Empty;
        }

        protected override BaseItemViewModel BuildEquipmentInventoryItem(AdventureObject item)
        {
            // Equipment and treasure use the same vault row type, and unlike the inventory screen
            // these rows need no merchant.
            return new OutOfAdventureVaultItemViewModel(Character, item);
        }

        protected override BaseItemViewModel BuildTreasureInventoryItem(AdventureObject item)
        {
            return new OutOfAdventureVaultItemViewModel(Character, item);
        }

        public void GoBack()
        {
            m_goBackAction.TryExecute();
        }

        public void GotoInventory()
        {
            // Builds a fresh inventory view model each time; the inventory's GotoVault likewise
            // builds a new vault view, so switching back and forth never reuses old instances.
            var viewModel = new OutOfAdventureCharacterInventoryViewModel().Initialize(Character, m_goBackAction);
            NavigationSignals.SetTopLevelViewModel.Dispatch(viewModel);
        }

        public void GotoMerchant()
        {
            // Loads the merchant again on every visit instead of caching it. The merchant's back
            // action returns to this same vault instance.
            Merchant merchant = Provider.Get<IDataPersistanceSystem>().LoadMerchant();
            var viewModel = new MerchantViewModel(Character, merchant, () => NavigationSignals.SetTopLevelViewModel.Dispatch(this));
            NavigationSignals.SetTopLevelViewModel.Dispatch(viewModel);
        }
    }
}
