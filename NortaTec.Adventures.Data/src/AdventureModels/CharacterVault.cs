/*
 * Stores a character's items outside their backpack, with a slot capacity and signals for
 * additions and removals. Initialize must run first, as it is the only place that sets Character
 * and recounts UsedCapacity. Moves into the vault go through TransferItemFromCharacter, which
 * calls AquireItem to merge coin or treasure by name, top up or split stacks and add new stacks
 * through AddNewItemStack, then removes the acquired quantities from the character. Moves out go
 * through TransferItemToCharacter, which offers the character a clone and then removes or shrinks
 * the vault entry by what was taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Core.Extentions;
using NortaTec.Core.Signals;
using NortaTec.Adventures.Data.AdventureEnums;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// The vault represents items stored with a character outside of their backpack.
    /// They are not used during adventures.
    /// </summary>
    public class CharacterVault
    {
        public Signal<AdventureObject> ItemAdded = new Signal<AdventureObject>();
        public Signal<AdventureObject> ItemRemoved = new Signal<AdventureObject>();

        public int TotalCapacity { get; set; }
        public List<AdventureObject> Items { get; set; }

        public string ImagePath { get; set; }

        /// <summary>
        /// Not serialized; it counts stacks that take a slot (everything without COIN or TREAS) and
        /// is rebuilt by Initialize.
        /// </summary>
        [IgnoreDataMember]public int UsedCapacity { get; private set; }

        [IgnoreDataMember]public Character Character { get; private set; }

        public void Initialize(Character character)
        {
            if (Items == null)
                Items = new List<AdventureObject>();
            // These overwrite any deserialized capacity and image path on every call, so the
            // capacity is always 100 after initialization.
            TotalCapacity = 100;
            ImagePath = "ip:SS-Chest.png";
            Character = character;
            // Example: three items, one of them with COIN, give UsedCapacity 2.
            UsedCapacity = Items.Count(ItemCountsTowardsCapacity);
        }

        /// <summary>
        /// Coin and treasure never take a slot; any other item takes one slot per stack whatever
        /// its QTY.
        /// </summary>
        private Boolean ItemCountsTowardsCapacity(AdventureObject item)
        {
            return !((item.HasAttribute("COIN") || item.HasAttribute("TREAS")));
        }

        public void DiscardFromValut(AdventureObject item)
        {
            Items.Remove(item);
            // Only slot-taking items lower the count, mirroring the increment in AddNewItemStack.
            if (ItemCountsTowardsCapacity(item))
                UsedCapacity--;
            ItemRemoved.Dispatch(item);
        }

        // Call this when moving an item from the character's backpack to their vault.
        public AcquireItemsResult TransferItemFromCharacter(AdventureObject item)
        {
            var results = AquireItem(item);
            // Remove the items from the character.
            foreach (var acquiredItem in results.AcquiredItems)
            {
                // Each acquired entry carries just the quantity that went in, so exactly that much
                // is taken from the character's item of the same name; items the vault could not
                // take stay on the character.
                var finalQuantity = (int)acquiredItem.GetAttributeValueOrZero("QTY");
                if (Character.RemoveItemQuantity(acquiredItem.Name, finalQuantity, false) != finalQuantity)
                    Console.WriteLine("Error: Did not fully transfer items from character");
                ItemAdded.Dispatch(acquiredItem);
            }
            return results;
        }

        // Call this when moving an item from the character's vault to their backpack.
        public AcquireItemsResult TransferItemToCharacter(AdventureObject item)
        {
            var itemInvntory = Items.FirstOrDefault(t => t == item);
            // An item not found in the vault is reported back as not acquired and nothing changes.
            if (itemInvntory == null)
            {
                var notAcquiredResult = new AcquireItemsResult();
                notAcquiredResult.AddNotAcquiredItem(item);
                return notAcquiredResult;
            }

            // A clone is offered so the character never holds the vault's own instance.
            var results = Character.AquireItems(new List<AdventureObject> { item.Clone() });

            var totalItemsAquired = 0f;
            foreach(var resultItem in results.AcquiredItems)
                totalItemsAquired += resultItem.GetAttributeValueOrZero("QTY");

            // Example: a vault entry with QTY 5; if the character takes all 5 the entry is removed
            // and its slot freed, if it takes 3 the entry stays with QTY 2 and UsedCapacity is
            // unchanged.
            if(totalItemsAquired.EpsilonEqual(itemInvntory.GetAttributeValueOrZero("QTY")))
            {
                Items.Remove(itemInvntory);

                if (ItemCountsTowardsCapacity(itemInvntory))
                    UsedCapacity--;

                ItemRemoved.Dispatch(itemInvntory);
            }
            else
            {
                itemInvntory.ModifyAttribute("QTY", -totalItemsAquired);
            }
            return results;
        }

        private AcquireItemsResult AquireItem(AdventureObject item)
        {
            if (Items == null)
                Items = new List<AdventureObject>();

            var results = new AcquireItemsResult();
            var addThisQty = (int)item.GetAttributeValueOrZero("QTY");
            // Coin and treasure merge into an existing item with the same name or are added as
            // they are, with no capacity check, and the whole incoming item is reported as
            // acquired.
            if (item.HasAttribute("COIN") || item.HasAttribute("TREAS"))
            {
                var existingItem = Items.FirstOrDefault(t => t.Name.Equals(item.Name));
                if (existingItem != null)
                {
                    existingItem.ModifyAttribute("QTY", addThisQty);
                }
                else
                {
                    Items.Add(item);
                }

                results.AddAcquiredItem(item);
            }
            else if (addThisQty > 0)
            {
                // A missing or zero STACKSIZE is treated as a limit of 1.
                var itemStackLimit = (int)item.GetAttributeValueOrZero("STACKSIZE") == 0 ? 1 : (int)item.GetAttributeValueOrZero("STACKSIZE");
                if (itemStackLimit == 1)
                {
                    // With a limit of 1, a single item is added as the same instance, while QTY 3
                    // becomes three clones with QTY 1, each needing its own free slot.
                    if (addThisQty == 1)
                        AddNewItemStack(item, results);
                    else
                    {
                        for (var i = 0; i < addThisQty; ++i)
                        {
                            var newItem = item.Clone(); // Clone so we don't hold a direct reference
                            newItem.SetAttribute("QTY", 1);
                            AddNewItemStack(newItem, results);
                        }
                    }
                }
                else
                {
                    // Fill each stack of this item to the limit and add new stacks: 
                    foreach(var existingStack in Items.Where(t=>t.Name.Equals(item.Name) && (int)t.GetAttributeValueOrZero("QTY") < itemStackLimit))
                    {
                        // Topping up an existing stack needs no free slot. Example with STACKSIZE
                        // 10, an existing stack at 7 and 15 incoming: this stack takes 3, leaving
                        // 12.
                        var stackQty = (int)existingStack.GetAttributeValueOrZero("QTY");
                        var stackWillHoldThisMuch = Math.Min(addThisQty, itemStackLimit - stackQty);
                        existingStack.ModifyAttribute("QTY", stackWillHoldThisMuch);
                        addThisQty -= stackWillHoldThisMuch;
                        // Add the acquired items for each stack:
                        var cloneItem = item.Clone();
                        cloneItem.SetAttribute("QTY", stackWillHoldThisMuch);
                        results.AddAcquiredItem(cloneItem);
                        if (addThisQty == 0)
                            break;
                    }
                    // Continuing the example, the remaining 12 become new stacks of 10 and 2; a
                    // stack that finds the vault full is reported as not acquired instead of
                    // added.
                    while(addThisQty > 0)
                    {
                        // We have some additional items that need a new stack:
                        var currentStackItems = addThisQty <= itemStackLimit ? addThisQty : itemStackLimit;
                        var cloneItem = item.Clone();
                        cloneItem.SetAttribute("QTY", currentStackItems);
                        AddNewItemStack(cloneItem, results);
                        addThisQty -= currentStackItems;
                    }
                }
            }
            // Non-coin items with QTY zero or less reach here with an empty result.
            return results;
        }

        private Boolean AddNewItemStack(AdventureObject item, AcquireItemsResult acquireItemsResult)
        {
            // When full, the stack is recorded as not acquired and Items and UsedCapacity stay
            // unchanged.
            if (UsedCapacity >= TotalCapacity)
            {
                acquireItemsResult.AddNotAcquiredItem(item);
                return false;
            }
            Items.Add(item);
            UsedCapacity++;
            acquireItemsResult.AddAcquiredItem(item);
            return true;
        }
    }
}
