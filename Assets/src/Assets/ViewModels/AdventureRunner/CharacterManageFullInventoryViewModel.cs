/*
 * Lets the player make room when items being picked up would not fit: they drop carried items or
 * discard some of the new ones, then take what remains. The constructor subscribes to the drop,
 * discard and equip signals. Those listeners are removed only inside PickupRemainingItems, and
 * only when the remaining extras fit. At that point the character acquires the remaining extras,
 * the completion signal is dispatched, and the callback receives the acquisition result. Every
 * rebuild creates new Inventory and ExtraItemsToAcquire collections and leaves treasure and coin
 * items out of Inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.Common;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureAttributeKeys;
using System.Collections.ObjectModel;
using Assets.Signals;


namespace Assets.ViewModels.AdventureRunner
{
    public class CharacterManageFullInventoryViewModel
    {
        /// <summary>
        /// A private copy of the pending extras and the source for ExtraItemsToAcquire on each
        /// rebuild; discards remove items from it.
        /// </summary>
        private readonly IList<AdventureObject> m_extraItemsToAcquire;
        /// <summary>
        /// Called once, after a successful pickup, with this view model and the acquisition result.
        /// </summary>
        private readonly Action<CharacterManageFullInventoryViewModel, AcquireItemsResult> m_callbackMethod;
        
        public CharacterManageFullInventoryViewModel(Character character, IEnumerable<AdventureObject> extraItems, Action<CharacterManageFullInventoryViewModel, AcquireItemsResult> callbackMethod)
        {
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ItemDropped.AddListener(OnItemDropped);
            ViewSignals.DiscardExtraItem.AddListener(this.RemoveExtraItem);
			NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.EquippedItemsUpdated.AddListener(this.OnItemEquipped);
            
            this.m_callbackMethod = callbackMethod;
            // ToList copies the sequence, so discarding items never changes the caller's
            // collection.
            this.m_extraItemsToAcquire = extraItems.ToList();
            
            // Must run before the header is built, because the header title reads the Character
            // property that this call sets.
            this.InitializeCharacter(character);
            
            this.Name = character.Name;
            this.Kindred = character.Race.Name;
            this.Type = character.Type.Name;
            this.Level = character.GetAttributeValueOrZero("LVL").ToString();
            
            Header = new CommonHeaderViewModel()
            {
                Title = Character.Name + " Information",
                BackCommand = new SimpleBind.EventBinding.Command("Pick up remaining items", PickupRemainingItems)
            };
        }
        
        public CommonHeaderViewModel Header { get; protected set; }

        public String ImagePath { get; private set; }
        
        public Character Character { get; private set; }
        
        public Int32 CurrentInventorySize { get; private set; }
        
        public Int32 MaxInventorySize { get; private set; }
        
        public Int32 CurrentExtraItemsSize { get; private set; }

        public ObservableCollection<InventoryItemViewModel> Inventory { get; private set; }
        
        public ObservableCollection<ExtraItemViewModel> ExtraItemsToAcquire { get; private set; }

        public String Name { get; private set; }

        public String Kindred { get; private set; }

        public String Type { get; private set; }

        public String Level { get; private set; }
        
        
        /// <summary>
        /// Any equip update, for any character, rebuilds both lists from scratch.
        /// </summary>
        private void OnItemEquipped(Character character, AdventureObject item)
        {
            this.BuildInventory();
        }

        private void RemoveExtraItem(AdventureObject extraItem)
        {
            // The item is removed from the private list first, so a rebuild in the else branch
            // does not bring it back.
            this.m_extraItemsToAcquire.Remove(extraItem);
            
            ExtraItemViewModel baseItem = ExtraItemsToAcquire.FirstOrDefault(t => t.Item == extraItem);
            
            if (baseItem != null)
            {
                this.ExtraItemsToAcquire.Remove(baseItem);
                this.CurrentExtraItemsSize = this.m_extraItemsToAcquire.Count;
            }
            else
            {
                this.BuildInventory();
            }
            
            // Once the last extra is discarded, pickup runs on its own. With zero extras the
            // capacity check fails only if INVCURRSIZE is above INVMAXSIZE.
            if (ExtraItemsToAcquire.Count == 0)
            {
                this.PickupRemainingItems();
            }
        }
        
        private void OnItemDropped(Character character, AdventureObject item)
        {
            // When the dropped item is found, only Inventory and the two size values change; the
            // extras count stays the same.
            InventoryItemViewModel baseItem = this.Inventory.FirstOrDefault(t => t.Item == item);
            if (baseItem != null)
            {
                this.Inventory.Remove(baseItem);
                this.CurrentInventorySize = (Int32) this.Character.GetAttributeValueOrZero("INVCURRSIZE");
                this.MaxInventorySize = (Int32) this.Character.GetAttributeValueOrZero("INVMAXSIZE");
            }
            else
            {
                this.BuildInventory();
            }
        }
        
        private void PickupRemainingItems()
        {
            Single maxInventorySize = this.Character.GetAttributeValueOrZero("INVMAXSIZE");
            Single currentInventorySize = this.Character.GetAttributeValueOrZero("INVCURRSIZE");
            
            // Free space is INVMAXSIZE minus INVCURRSIZE, compared with the number of remaining
            // extras. With max 10, current 8 and 3 extras, 2 < 3, so the dialog shows and nothing
            // is acquired. After one drop, current is 7 and 3 < 3 is false, so the pickup goes
            // ahead.
            if (maxInventorySize - currentInventorySize < this.ExtraItemsToAcquire.Count)
            {
                // The dialog's OK action does nothing, so the player stays on this screen to drop
                // or discard more.
                OkDialogViewModel dialog = new OkDialogViewModel("Inventory full", "You do not have enough inventory space. Please drop existing carried items or discard new items.", () => {});
                ViewSignals.ShowDialog.Dispatch(dialog);
            }
            else
            {
                // The listeners are removed before acquiring and dispatching, so this object stops
                // reacting to later drop, discard and equip signals.
                NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ItemDropped.RemoveListener(OnItemDropped);
                ViewSignals.DiscardExtraItem.RemoveListener(this.RemoveExtraItem);
                NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.EquippedItemsUpdated.RemoveListener(this.OnItemEquipped);
                
                AcquireItemsResult result = this.Character.AquireItems(this.ExtraItemsToAcquire.Select(e => e.Item).ToList());

                // The completion signal is dispatched before the callback runs.
                NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.CompleteFullInventoryManagement.Dispatch(this);
                m_callbackMethod(this, result);
            }
        }

        protected void InitializeCharacter(Character character)
        {
            this.Character = character;

            this.ImagePath = this.Character.ImagePath;

            this.BuildInventory();
        }
        
        private void BuildInventory()
        {
            Console.Write("BuildInventory");
            this.ClearInventory();
            
            if (Character != null)
            {
                // Sizes are read even when the character has no item collection.
                this.CurrentInventorySize = (Int32) this.Character.GetAttributeValueOrZero("INVCURRSIZE");
                this.MaxInventorySize = (Int32) this.Character.GetAttributeValueOrZero("INVMAXSIZE");              

                if (Character.Items != null)
                {
                    // New collection instances are created on every build instead of clearing the
                    // old ones, so a holder of the previous instances keeps a list that no longer
                    // updates.
                    this.ExtraItemsToAcquire = new ObservableCollection<ExtraItemViewModel>();
                    this.Inventory = new ObservableCollection<InventoryItemViewModel>();

                    foreach (AdventureObject item in Character.Items)
                    {
                        if (item.HasAttribute("TREAS") || item.HasAttribute("COIN"))
                        {
                            // Treasure and coin items take no inventory slot on this screen, so
                            // they are skipped.
                            continue;
                        }
                        
                        this.Inventory.Add(new InventoryItemViewModel(this.Character, item));
                    }
                    
                    // Extras are rebuilt from the private list, so discarded items do not
                    // reappear.
                    foreach (AdventureObject item in this.m_extraItemsToAcquire)
                    {
                        this.ExtraItemsToAcquire.Add(new ExtraItemViewModel(item));
                    }

                    this.CurrentExtraItemsSize = this.m_extraItemsToAcquire.Count;
                }
            }
        }
        
        private void ClearInventory()
        {            
            // This only drops the references; if Character.Items is null, both collections stay
            // null after the rebuild.
            if (Inventory != null)
            {
                this.Inventory = null;
            }

            if (ExtraItemsToAcquire != null)
            {
                this.ExtraItemsToAcquire = null;
            }
        }
    }
}
