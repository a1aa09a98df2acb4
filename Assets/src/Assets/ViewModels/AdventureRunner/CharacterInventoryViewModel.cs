/*
 * Builds two sorted, observable lists of a character's items for display: treasures (items with a
 * COIN or TREAS attribute) and everything else as inventory. InitializeCharacter has to run first,
 * because it stores the character, registers the signal listeners and does the first build. After
 * that, acquisition and re-initialization signals rebuild both lists from the character. Drop and
 * equip signals patch a single inventory entry when they find it and rebuild everything when they
 * don't. Inventory sizes are read from the character's INVCURRSIZE and INVMAXSIZE attributes, and
 * the two comparers at the end set the display order.
 */
using System;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureAttributeKeys;
using SimpleBind.EventCollection;
using System.Linq;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
    public class CharacterInventoryViewModel
    {
        /// <summary>
        /// Both collections are created once, here, and later rebuilds clear them instead of
        /// replacing them, so anything bound to Inventory or Treasures keeps the same instances.
        /// </summary>
        public CharacterInventoryViewModel()
        {
            Treasures = new SortedObservableCollection<BaseItemViewModel>(new TreasureSorter());
            Inventory = new SortedObservableCollection<BaseItemViewModel>(new InventorySorter());
        }
        
        public CommonHeaderViewModel Header { get; protected set; }

        public String ImagePath { get; protected set; }

        public Character Character { get; protected set; }

        public Int32 CurrentInventorySize { get; protected set; }

        public Int32 MaxInventorySize { get; protected set; }

        /// <summary>
        /// Treasures have no capacity attribute, so the display always shows the infinity sign.
        /// </summary>
        public String TreasureCapacity { get { return "∞"; } }

        public SortedObservableCollection<BaseItemViewModel> Inventory { get; private set; }

        public SortedObservableCollection<BaseItemViewModel> Treasures { get; private set; }

        public String NoInventoryText { get; protected set; }
        
        public String NoTreasuresText { get; protected set; }

        /// <summary>
        /// Virtual so a derived view model can listen to more signals; it is called from
        /// InitializeCharacter before the first build.
        /// </summary>
        protected virtual void RegisterSignals()
        {
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ReInitialized.AddWeakListener(OnCharacterReInitialized);
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ItemsAquired.AddWeakListener(OnItemsAquired);
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.ItemDropped.AddWeakListener(OnItemDropped);
            NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.EquippedItemsUpdated.AddWeakListener(OnEquippedItemsUpdated);
        }

        private void OnCharacterReInitialized(Character character)
        {
            // The match is by reference. A re-initialization signal for any other character logs
            // an error and leaves the lists as they are.
            if (this.Character == character)
            {
                this.BuildInventory();
            }
            else
            {
                Debug.LogError("Current Character does not equal Signal Character");
            }
        }

        protected void InitializeCharacter(Character character)
        {
            this.Character = character;

            this.ImagePath = this.Character.ImagePath;

            this.RegisterSignals();
            this.BuildInventory();
        }

        /// <summary>
        /// Both arguments are ignored and the lists are rebuilt, so new items land in the right
        /// list and the sizes are re-read.
        /// </summary>
        private void OnItemsAquired(Character character, ICollection<AdventureObject> items)
        {
            this.BuildInventory();
        }

        private void OnItemDropped(Character character, AdventureObject item)
        {
            // Items are matched by reference and only Inventory is searched, so a dropped treasure
            // never matches here and triggers a full rebuild instead.
            BaseItemViewModel baseItem = this.Inventory.FirstOrDefault(t => t.Item == item);
            if (baseItem != null)
            {
                this.Inventory.Remove(baseItem);
                this.UpdateInventorySizeValues();
            }
            else
            {
                this.BuildInventory();
            }
        }

        private void OnEquippedItemsUpdated(Character character, AdventureObject item)
        {
            BaseItemViewModel baseItem = this.Inventory.FirstOrDefault(t => t.Item == item);
            if (baseItem != null)
            {
                // Refresh runs before Resort so the sorter sees the new equipped flag; for
                // example, a newly equipped item moves ahead of unequipped ones.
                baseItem.Refresh();
				this.Inventory.Resort(baseItem);
                this.UpdateInventorySizeValues();
            }
            else
            {
                this.BuildInventory();
            }
        }
        
        protected virtual void BuildInventory()
        {
            Console.Write("BuildInventory");
            // Clearing first means a rebuild never duplicates entries.
            this.ClearInventory();
            
			if (Character != null)
			{
				if (Character.Items != null && Character.Items.Any())
				{
					foreach (AdventureObject item in Character.Items)
					{
                        // Anything without COIN or TREAS goes to Inventory, including items that
                        // have no EQUIP attribute.
                        if (item.HasAttribute("COIN") || item.HasAttribute("TREAS"))
                        {
                            this.Treasures.Add(this.BuildTreasureInventoryItem(item));
                        }
                        else
                        {
                            this.Inventory.Add(this.BuildEquipmentInventoryItem(item));
                        }
					}
				}
				
				// Sizes and empty-list texts are only updated when there is a character; with a
				// null character the lists end up empty and the texts keep their old values.
				this.UpdateInventorySizeValues();
			}
        }

        /// <summary>
        /// Both factory methods build the same view model type; they are virtual so a derived class
        /// can choose different ones for treasures and equipment.
        /// </summary>
        protected virtual BaseItemViewModel BuildTreasureInventoryItem(AdventureObject item)
        {
            return new InventoryItemViewModel(this.Character, item);
        }

        protected virtual BaseItemViewModel BuildEquipmentInventoryItem(AdventureObject item)
        {
            return new InventoryItemViewModel(this.Character, item);
        }
        
        protected virtual void UpdateInventorySizeValues()
        {
            // The attribute value is a float cast to Int32, which truncates, so 7.9 becomes 7.
            this.CurrentInventorySize = (Int32) this.Character.GetAttributeValueOrZero("INVCURRSIZE");
            this.MaxInventorySize = (Int32) this.Character.GetAttributeValueOrZero("INVMAXSIZE");
			// The placeholder text is cleared whenever a list has at least one entry.
			NoInventoryText = Inventory.Count == 0 ?  "You have nothing!" : String.Empty;
			NoTreasuresText = Treasures.Count == 0 ?  "You have nothing!" : String.Empty;
        }

        protected void ClearInventory()
        {            
            this.Inventory.Clear();
            this.Treasures.Clear();
        }
    }
}
	
    
/// <summary>
/// Orders inventory entries: nulls last, then items with EQUIP before those without, then among
/// EQUIP items the EQUIPD ones first, and finally by name, ignoring case. Example: equipped
/// "Sword", unequipped EQUIP "Axe" and plain "Rope" sort as Sword, Axe, Rope.
/// </summary>
public class InventorySorter : Comparer<BaseItemViewModel>
{
    public InventorySorter() : base()
    {
        
    }
    
    public override Int32 Compare(BaseItemViewModel x, BaseItemViewModel y)
    {
        if (x == null)
		{
			return y == null ? 0 : 1;
		}
		else
		{
			if (y == null)
			{
				return -1;
			}
			else
			{
				// The same reference compares equal at once, before any attributes are read.
				if (x == y)
				{
					return 0;
				}
				else
				{
					if (x.Item.HasAttribute("EQUIP"))
					{							
						if (y.Item.HasAttribute("EQUIP"))
						{
							if (x.Item.IsAttributeFlagTrue("EQUIPD") && !y.Item.IsAttributeFlagTrue("EQUIPD"))
							{
								return -1;
							}
                            
							if (!x.Item.IsAttributeFlagTrue("EQUIPD") && y.Item.IsAttributeFlagTrue("EQUIPD"))
							{
								return 1;
							}
                            
							// Both items are EQUIP with the same equipped state, so the name
							// decides the order, ignoring case and culture.
							return String.Compare(x.Item.Name, y.Item.Name, StringComparison.InvariantCultureIgnoreCase);   
						}
						else
						{
							return -1;
						}
					}
					else
					{                            
						if (y.Item.HasAttribute("EQUIP"))
						{
							return 1;
						}
						else
						{
							return String.Compare(x.Item.Name, y.Item.Name, StringComparison.InvariantCultureIgnoreCase);
						}
					}
				}
			}
		}
    }
}

/// <summary>
/// Orders treasures by name only, ignoring case with the invariant culture, and sorts nulls last;
/// "coins" and "Coins" compare equal.
/// </summary>
public class TreasureSorter : Comparer<BaseItemViewModel>
{
    public TreasureSorter() : base()
    {
        
    }
    
    public override Int32 Compare(BaseItemViewModel x, BaseItemViewModel y)
    {
        if (x == null)
		{
			return y == null ? 0 : 1;
		}
		else
		{
			if (y == null)
			{
				return -1;
			}
			else
			{
				if (x == y)
				{
					return 0;
				}
				else
				{
					return String.Compare(x.Item.Name, y.Item.Name, StringComparison.InvariantCultureIgnoreCase);
				}
			}
		}
    }
}
