/*
 * Models a player character whose current attributes are kept apart from a snapshot of base
 * attributes, and whose derived values (adds, hits, level, dice, inventory size) are recomputed
 * after every attribute change, equip or unequip. Initialize must run first: it takes the base
 * snapshot, merges partial item stacks, rebuilds the equipment slots from each item's EQUIPPED
 * flag and only then enables update signals. Items enter through AquireItems, which fills stacks
 * up to their limit and checks free inventory slots, and leave through RemoveItem or
 * RemoveItemQuantity, with the WEALTH attribute adjusted by each item's gold value. A clone keeps
 * a link to its source character so edits made on the copy can be written back with
 * ApplyChangesToBaseCharacter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using NortaTec.Adventures.Data.AdventureAttributeKeys;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Core.Extentions;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Character : AdventureObject
    {
        public Guid Guid { get; set; }
        
        public Gender Gender { get; set; }
        public CharacterRace Race { get; set; }
        public CharacterType Type { get; set; }

        public DateTime CreationDate { get; set; }
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Set by CloneCharacter to the character this copy came from; ApplyChangesToBaseCharacter
        /// needs it to be non-null.
        /// </summary>
        public Character BaseCharacter { get; set; }

        /// <summary>
        /// Replaced with a new list by ReEquipItems, so it always holds exactly the items that won
        /// a slot during the last rebuild or a later Equip.
        /// </summary>
        public List<AdventureObject> EquippedItems { get; set; }

        public string InProgressAdventureStoreId { get; set; }

        /// <summary>
        /// Base values before any derived recalculation; current values in Attributes are the base
        /// plus whatever has been applied since, so base changes are pushed to Attributes as
        /// deltas.
        /// </summary>
        private Dictionary<string, AdventureAttribute> m_baseAttributes;

        public CharacterVault Vault { get; set; }

        /// <summary>
        /// Static, so every character shares it: maps a level to the adventure points needed to
        /// reach it, read in enumeration order as ascending levels.
        /// </summary>
        public static Dictionary<int, int> LevelToAPTable = new Dictionary<int, int>();

        /// <summary>
        /// Slot references; a two-handed item sits in both hand slots and a complete set in all
        /// five worn slots, so one item can appear in several fields.
        /// </summary>
        private AdventureObject m_equippedHandLeft;
        private AdventureObject m_equippedHandRight;
        private AdventureObject m_equippedWornHead;
        private AdventureObject m_equippedWornTorso;
        private AdventureObject m_equippedWornLegs;
        private AdventureObject m_equippedWornFeet;
        private AdventureObject m_equippedWornHands;
        private AdventureObject m_equippedBackpack;
        private AdventureObject m_equippedAccessory1;
        private AdventureObject m_equippedAccessory2;
        /// <summary>
        /// While false, DispatchAttributeUpdated stays silent, so setup work in Initialize sends no
        /// AttributeUpdated signals.
        /// </summary>
        private bool m_isInitialized;

        public override void Initialize()
        {
            // Cleared first so that recalculations during a re-initialization also run without
            // signals.
            m_isInitialized = false;

            base.Initialize();

            // The base snapshot is taken from Attributes after base.Initialize, and each entry is
            // cloned, so later changes to current values do not alter it.
            m_baseAttributes = Attributes.ToDictionary(t => t.Key, t => t.Value.Clone());

            // Stacks are merged before ReEquipItems subscribes to item changes and before
            // inventory space is computed from the item count.
            CombineItemStacks();

            ReEquipItems();

            CalculateAllValues();

            if(Vault == null)
            {
                Vault = new CharacterVault();
            }

            Vault.Initialize(this);

            m_isInitialized = true;
        }

        /// <summary>
        /// Only a non-positive CONSTITUTION sets IsDead; the result object is returned with its
        /// defaults when neither check matches.
        /// </summary>
        public override DeathData DeadCheck()
        {
            DeathData deathData = new DeathData();

            if (GetAttributeValueOrZero(AttribKeys.CONSTITUTION) <= 0)
            {
                deathData.IsDead = true;
                deathData.DeathReason = "CON below 0";
            }
            else if (GetAttributeValueOrZero(AttribKeys.STRENGTH) <= 0)
            {
                deathData.IsDead = false;
                deathData.DeathReason = "STR below 0";
            }

            return deathData;
        }

        public override void SetTag(string key, string value)
        {
            base.SetTag(key,value);
            CharacterSignals.TagUpdated.Dispatch(this, key, value);
        }

        /// <summary>
        /// Adds the amount to the base value (creating it at 0 if absent) and the same amount to
        /// the current value, so a bonus already on the current value is kept.
        /// </summary>
        public AdventureAttribute ModifyBaseAttribute(string key, float amount)
        {
            var attribute = GetBaseAttributeOrAdd(key);

            attribute.Value += amount;

            ModifyAttribute(key, amount);

            return attribute;
        }

        private AdventureAttribute GetBaseAttributeOrAdd(string key)
        {
            AdventureAttribute attribute;

            if(!m_baseAttributes.TryGetValue(key, out attribute))
            {
                attribute = AddBaseAttribute(key, 0);
            }

            return attribute;
        }

        /// <summary>
        /// Applies the change to the current value as a delta: with base 10 and current 13, setting
        /// base 12 gives amt 2 and current 15. A new key has no old base, so the whole new value is
        /// added to the current one.
        /// </summary>
        public AdventureAttribute SetBaseAttribute(string key, float newValue)
        {
            AdventureAttribute attribute;

            if (m_baseAttributes.TryGetValue(key, out attribute))
            {
                var amt = newValue - attribute.Value;

                attribute.Value = newValue;
                ModifyAttribute(key, amt);
            }
            else
            {
                attribute = AddBaseAttribute(key, newValue);

                ModifyAttribute(key, newValue);
            }

            return attribute;
        }

        /// <summary>
        /// With a definition the attribute is linked to it and stored under the definition's Key;
        /// otherwise it is stored bare under the given key.
        /// </summary>
        private AdventureAttribute AddBaseAttribute(string key, float newValue)
        {
            AdventureAttribute attribute;
            AdventureAttributeDefinition definition;

            if (AttributeDefinitions.TryGetValue(key, out definition))
            {
                attribute = new AdventureAttribute
                            { AttributeDefinition = definition, Value = newValue, Key = definition.Key, };

                m_baseAttributes.Add(definition.Key, attribute);
            }
            else
            {
                attribute = new AdventureAttribute {Value = newValue, Key = key};
                m_baseAttributes.Add(key, attribute);
            }

            return attribute;
        }

        /// <summary>
        /// Every current-value change runs through here or a SetAttribute override, so each one
        /// signals its delta and triggers a full recalculation of derived values.
        /// </summary>
        public override AdventureAttribute ModifyAttribute(string key, float amount)
        {
            var attributeValue = base.ModifyAttribute(key, amount);

            DispatchAttributeUpdated(attributeValue, amount);
            
            CalculateAllValues();
            
            return attributeValue;
        }

        /// <summary>
        /// The delta is taken from the value the base call actually stored, as a flag has no float
        /// argument to subtract from.
        /// </summary>
        public override AdventureAttribute SetAttribute(string key, bool newValue)
        {
            var oldValue = GetAttributeValueOrZero(key);

            var attributeValue = base.SetAttribute(key, newValue);

            DispatchAttributeUpdated(attributeValue, attributeValue.Value - oldValue);
            CalculateAllValues();
            return attributeValue;
        }

        public override AdventureAttribute SetAttribute(string key, float newValue)
        {
            var oldValue = GetAttributeValueOrZero(key);

            var attributeValue = base.SetAttribute(key, newValue);

            DispatchAttributeUpdated(attributeValue, newValue - oldValue);
            CalculateAllValues();
            return attributeValue;
        }

        public override AdventureAttribute SetAttribute(AdventureAttributeDefinition definition, float newValue)
        {
            var oldValue = GetAttributeValueOrZero(definition.Key);

            var attributeValue = base.SetAttribute(definition, newValue);

            DispatchAttributeUpdated(attributeValue, newValue - oldValue);
            CalculateAllValues();
            return attributeValue;
        }

        /// <summary>
        /// Returns the current value to the base snapshot, or to 0 when the key has no base entry.
        /// </summary>
        public override void ResetAttribute(string attribute)
        {
            float baseValue = GetBaseAttributeValueOrZero(attribute);
            SetAttribute(attribute, baseValue);
        }

        private void DispatchAttributeUpdated(AdventureAttribute attribute, float amount)
        {
            if (m_isInitialized)
            {
                CharacterSignals.AttributeUpdated.Dispatch(this, attribute, amount);
            }
        }

        /// <summary>
        /// Each Calculate step writes its attribute's Value directly instead of calling
        /// ModifyAttribute, since that would call CalculateAllValues again.
        /// </summary>
        private void CalculateAllValues()
        {
            CalculateAdds();
            CalculateHits();
            CalculateLevel();
            CalculateDice();
            CalculateInventorySpace();
        }

        /// <summary>
        /// Maximum size is INVENTORY_BASE_SIZE plus the INVENTORY_SLOTS of every equipped item,
        /// e.g. base 8 with a backpack giving 4 yields 12.
        /// </summary>
        private void CalculateInventorySpace()
        {
            var baseInventorySize = GetAttributeValueOrZero(AttribKeys.INVENTORY_BASE_SIZE);

            if (EquippedItems != null)
            {
                foreach (var item in EquippedItems)
                {
                    float itemInvSlots = item.GetAttributeValueOrZero(AttribKeys.INVENTORY_SLOTS);

                    baseInventorySize += itemInvSlots;
                }
            }

            bool calcMax = true;
            bool calcCurr = true;

            if (calcMax)
            {
                AdventureAttribute attrib = GetAttributeOrAdd(AttribKeys.INVENTORY_MAX_SIZE);

                if (!attrib.Value.Equals(baseInventorySize))
                {
                    float modifyAmt = baseInventorySize - attrib.Value;
                    attrib.Value = baseInventorySize;
                    DispatchAttributeUpdated(attrib, modifyAmt);
                }
            }

            if (calcCurr)
            {
                // Used slots count every held item that is not equipped and not coin or treasure,
                // one slot per stack whatever its quantity.
                var invSlotUsed = Items.Count(i => !i.IsAttributeFlagTrue(AttribKeys.EQUIPPED)
                                                   && !i.HasAttribute(AttribKeys.COIN)
                                                   && !i.HasAttribute(AttribKeys.TREASURE));

                var attrib = GetAttributeOrAdd(AttribKeys.INVENTORY_CURRENT_SIZE);

                // Only a real change is written and signalled, with the difference as the amount.
                if (!attrib.Value.Equals(invSlotUsed))
                {
                    float modifyAmt = invSlotUsed - attrib.Value;
                    attrib.Value = invSlotUsed;
                    DispatchAttributeUpdated(attrib, modifyAmt);
                }
            }
        }

        /// <summary>
        /// The HITS attribute is replaced by the sum of the equipped items' HITS, so any value set
        /// on the character itself is overwritten here.
        /// </summary>
        private void CalculateHits()
        {
            float hits = 0;

            if (EquippedItems != null)
            {
                foreach (var item in EquippedItems)
                {
                    float itemHits = item.GetAttributeValueOrZero(AttribKeys.HITS);

                    hits += itemHits;
                }
            }

            {
                AdventureAttribute attrib = GetAttributeOrAdd(AttribKeys.HITS);

                if (!attrib.Value.Equals(hits))
                {
                    float modifyAmt = hits - attrib.Value;
                    attrib.Value = hits;
                    DispatchAttributeUpdated(attrib, modifyAmt);
                }
            }
        }

        /// <summary>
        /// Each attribute listed in AddsAttributeKeys contributes what it has above AddsOverValue;
        /// with AddsOverValue 12, a value of 15 adds 3 and a value of 10 adds nothing. Equipped
        /// items' ADDS are then added on top.
        /// </summary>
        private void CalculateAdds()
        {
            float adds = 0;

            foreach (var key in AddsAttributeKeys)
            {
                var value = GetAttributeValueOrZero(key);

                if (value > AddsOverValue)
                {
                    adds += value - AddsOverValue;
                }
            }

            if (EquippedItems != null)
            {
                foreach (var item in EquippedItems)
                {
                    float itemAdds = item.GetAttributeValueOrZero(AttribKeys.ADDS);

                    adds += itemAdds;
                }
            }

            {
                AdventureAttribute attrib = GetAttributeOrAdd(AttribKeys.ADDS);

                if (!attrib.Value.Equals(adds))
                {
                    float modifyAmt = adds - attrib.Value;
                    attrib.Value = adds;
                    DispatchAttributeUpdated(attrib, modifyAmt);
                }
            }
        }

        /// <summary>
        /// Scans thresholds with the keys in enumeration order: with {1:0, 2:100, 3:300}, 150 AP
        /// gives level 2, 500 AP gives the last level 3, and AP below the first threshold or an
        /// empty table gives level 1.
        /// </summary>
        private void CalculateLevel()
        {
            var ap = (int)GetAttributeValueOrZero(AttribKeys.ADVENTURE_POINTS);
            var currentLevel = (int)GetAttributeValueOrZero(AttribKeys.LEVEL);
            int newLevel = 1;

            if (LevelToAPTable != null && LevelToAPTable.Count >= 1)
            {
                var keys = LevelToAPTable.Keys.ToList();

                if (ap >= LevelToAPTable[keys[0]])
                {
                    if (ap < LevelToAPTable[keys[keys.Count - 1]])
                    {
                        for (int i = 0; i < keys.Count - 1; i++)
                        {
                            if (ap >= LevelToAPTable[keys[i]] && ap < LevelToAPTable[keys[i + 1]])
                            {
                                newLevel = keys[i];
                                break;
                            }
                        }
                    }
                    else
                    {
                        newLevel = keys[keys.Count - 1];
                    }
                }
            }

            if (currentLevel != newLevel)
            {
                var attrib = GetAttributeOrAdd(AttribKeys.LEVEL);
                attrib.Value = newLevel;

                var amt = newLevel - currentLevel;

                // A current level of 0 means the level is being set for the first time, so no
                // level points are granted.
                if (currentLevel != 0)
                {
                    var lvlPts = GetAttributeOrAdd(AttribKeys.LEVEL_POINTS);

                    // Grants the sum of each newly reached level: going from 2 to 4 adds 3 + 4 = 7
                    // points. A level drop makes amt negative, the loop does not run and nothing
                    // is granted or taken.
                    var difference = 0;
                    for (int i = 0; i < amt; i++)
                    {
                        var level = currentLevel + i + 1;

                        difference += level;
                    }

                    lvlPts.Value += difference;

                    DispatchAttributeUpdated(lvlPts, difference);
                }

                DispatchAttributeUpdated(attrib, amt);
            }
        }

        /// <summary>
        /// Looks the level up as a key of LevelToAPTable and returns -1 after logging when the
        /// level is negative or greater than the table's entry count.
        /// </summary>
        public int GetAdventurePointsForLevel(int level)
        {
            if (level < 0 || level > LevelToAPTable.Count)
            {
                Console.WriteLine("Character.CalculateLevel(): Error in level index - " + level);
                return -1;
            }

            return LevelToAPTable[level];
        }

        /// <summary>
        /// Dice come only from items that are weapons and flagged EQUIPPED, summed; with none, or a
        /// total of 0 or less, the character still rolls 1 die.
        /// </summary>
        private void CalculateDice()
        {
            float dice = 0;

            if (Items != null)
            {
                foreach (var item in Items)
                {
                    if (item.HasAttribute(AttribKeys.WEAPON) &&  item.IsAttributeFlagTrue(AttribKeys.EQUIPPED))
                    {
                        dice += item.GetAttributeValueOrZero(AttribKeys.DICE);
                    }
                }
            }

            if(dice <= 0)
            {
                dice = 1;
            }

            
            {
                AdventureAttribute attrib = GetAttributeOrAdd(AttribKeys.DICE);

                if (!attrib.Value.Equals(dice))
                {
                    float modifyAmt = dice - attrib.Value;
                    attrib.Value = dice;
                    DispatchAttributeUpdated(attrib, modifyAmt);
                }
            }
        }

        public float GetBaseAttributeValueOrZero(string key)
        {
            AdventureAttribute attribute;
            if (m_baseAttributes.TryGetValue(key, out attribute))
            {
                return attribute.Value;
            }

            return 0f;
        }

        /// <summary>
        /// Coin and treasure merge by name into an existing item regardless of quantity; other
        /// items are handled only when their quantity is positive, so a quantity of 0 is ignored.
        /// </summary>
        public override AcquireItemsResult AquireItems(ICollection<AdventureObject> items)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            AcquireItemsResult result = new AcquireItemsResult();

            foreach (var item in items)
            {
                int quantity = (int)item.GetAttributeValueOrZero(AttribKeys.QUANTITY);

                if (item.HasAttribute(AttribKeys.COIN) || item.HasAttribute(AttribKeys.TREASURE)) // what a rediculous hack
                {
                    // coin / treasure stack
                    var existing = Items.FirstOrDefault(t => t.Name.Equals(item.Name));

                    if (existing != null)
                    {
                        // the loot value below counts it, not the item handler
                        existing.GetAttributeOrAdd(AttribKeys.QUANTITY).Value += quantity;
                    }
                    else
                    {
                        Items.Add(item);
                        item.AttributeModified += ItemAttributeModified;
                    }

                    result.AddAcquiredItem(item);
                }
                else if (quantity > 0)
                {
                    // not a currency stack
                    
                    var stackLimit = (int) item.GetAttributeValueOrZero(AttribKeys.STACK_SIZE) == 0
                                         ? 1
                                         : (int) item.GetAttributeValueOrZero(AttribKeys.STACK_SIZE);

                    if (stackLimit == 1) // common case
                    {
                        if (quantity == 1)
                        {
                            AddNewItemStack(item, result);
                        }
                        else
                        {
                            // Splits the quantity into single-unit clones; each needs a free slot,
                            // and those that find none go to the not-acquired list.
                            for (int i = 0; i < quantity; i++)
                            {
                                var newItem = item.Clone(); // not really need but just to be safe
                                newItem.SetAttribute(AttribKeys.QUANTITY, 1);
                                AddNewItemStack(newItem, result);
                            }
                        }
                    }
                    else
                    {
                        // Tops up existing partial stacks first: with limit 10, an existing stack
                        // of 7 and 15 incoming, 3 go into the old stack and the loop below then
                        // adds new stacks of 10 and 2.
                        foreach (var existingStack in Items.Where(t => t.Name.Equals(item.Name) && (int)t.GetAttributeValueOrZero(AttribKeys.QUANTITY) < stackLimit))
                        {
                            int currQty = (int)existingStack.GetAttributeValueOrZero(AttribKeys.QUANTITY);
                            int add = Math.Min(quantity, stackLimit - currQty);
                            existingStack.GetAttributeOrAdd(AttribKeys.QUANTITY).Value += add;

                            // this is confusing:  an inventory item is ADDED but acquired item gets subracted...
                            quantity -= add;

                            // The result records a clone holding only the amount that was merged,
                            // not the whole incoming item.
                            var acquiredItem = item.Clone();

                            acquiredItem.SetAttribute(AttribKeys.QUANTITY, add);
                            result.AddAcquiredItem(acquiredItem);

                            if (quantity == 0)
                            {
                                break;
                            }
                        }

                        // Remaining units go into new stacks of at most stackLimit each, each
                        // taking a slot through AddNewItemStack.
                        while (quantity > 0)
                        {
                            int stackAmt = quantity <= stackLimit ? quantity : stackLimit;

                            var newItem = item.Clone(); // not really need but just to be safe
                            newItem.SetAttribute(AttribKeys.QUANTITY, stackAmt);
                            AddNewItemStack(newItem, result);

                            quantity -= stackAmt;
                        }
                    }
                }
            }

            // The wealth bonus is taken from the result's loot value and goes to the base
            // attribute, so it survives a reset.
            if (!result.AcquiredLootValue.EpsilonZero())
            {
                ModifyBaseAttribute(AttribKeys.WEALTH, result.AcquiredLootValue);
            }

            // Every acquired equippable item is tried in a free slot; Equip returns false when its
            // slots are taken, and the item then stays in the inventory.
            foreach (var item in result.AcquiredItems.Where(t => t.IsAttributeFlagTrue(AttribKeys.EQUIPPABLE)))
            {
                {
                    if (Equip(item))
                    {
                        Trace.WriteLine("Auto Equipped: " + item.Name);
                    }

                }
            }

            if (result.AcquiredItems.Any())
            {
                CharacterSignals.ItemsAquired.Dispatch(this, result.AcquiredItems.ToList());
            }

            return result;
        }

        /// <summary>
        /// For each stackable item, pours later partial stacks of the same name into the earlier
        /// one. With limit 10 and stacks 6, 7 and 5: the first takes 4 and reaches 10, the second
        /// keeps 3 and becomes the target, then takes 5 from the third, which drops to 0 and is
        /// removed.
        /// </summary>
        private void CombineItemStacks()
        {
            var itemsToRemove = new List<AdventureObject>();
           
            foreach (var item in Items)
            {
                int stackLimit = (int) item.GetAttributeValueOrZero(AttribKeys.STACK_SIZE);
                if (stackLimit > 1)
                {
                    var stacks =
                        Items.Where(t => t.Name.Equals(item.Name)
                                         && (int) t.GetAttributeValueOrZero(AttribKeys.QUANTITY) < stackLimit).ToList();

                    if (stacks.Count > 1)
                    {
                        AdventureObject first = stacks[0];

                        for (int i = 1; i < stacks.Count; i++)
                        {
                            var curr = stacks[i];

                            float amount = Math.Min(stackLimit - first.GetAttributeValueOrZero(AttribKeys.QUANTITY),
                                                    curr.GetAttributeValueOrZero(AttribKeys.QUANTITY));

                            first.ModifyAttribute(AttribKeys.QUANTITY, amount);
                            curr.ModifyAttribute(AttribKeys.QUANTITY, -amount);

                            // A stack with units left becomes the next target, since the previous
                            // one is now full.
                            if (curr.GetAttributeValueOrZero(AttribKeys.QUANTITY) > 0)
                            {
                                first = curr;
                            }
                            else
                            {
                                itemsToRemove.Add(curr);
                            }
                        }
                    }
                }
            }

            // Emptied stacks are removed only after the loop, because Items is being enumerated
            // above.
            foreach (var item in itemsToRemove)
            {
                Items.Remove(item);
            }
        }

        /// <summary>
        /// Refuses the item when used slots already reach the maximum; otherwise adds it, watches
        /// its attribute changes and raises the used-slot count by one directly, without a signal.
        /// </summary>
        private bool AddNewItemStack(AdventureObject item, AcquireItemsResult acquireItemsResult)
        {
            float maxInventorySlots = GetAttributeValueOrZero(AttribKeys.INVENTORY_MAX_SIZE);

            if (GetAttributeValueOrZero(AttribKeys.INVENTORY_CURRENT_SIZE) >= maxInventorySlots)
            {
                acquireItemsResult.AddNotAcquiredItem(item);
                return false; // no slots for new stacks
            }
            else
            {
                Items.Add(item);
                item.AttributeModified += ItemAttributeModified;

                {
                    var attrib = GetAttributeOrAdd(AttribKeys.INVENTORY_CURRENT_SIZE);

                    attrib.Value += 1;
                }

                acquireItemsResult.AddAcquiredItem(item);
                return true;
            }
        }

        /// <summary>
        /// Equipped items hand their clean-up to UnEquip with toInventory false, skipping the
        /// free-space check; other non-currency items free their slot here.
        /// </summary>
        public override bool RemoveItem(AdventureObject item)
        {
            if (base.RemoveItem(item))
            {
                if (item.IsAttributeFlagTrue(AttribKeys.EQUIPPED))
                {
                    UnEquip(item, false);
                }
                else
                {
                    if (!item.HasAttribute(AttribKeys.COIN) && !item.HasAttribute(AttribKeys.TREASURE))
                    {
                        var attrib = GetAttributeOrAdd(AttribKeys.INVENTORY_CURRENT_SIZE);
                        attrib.Value -= 1;
                    }
                }

                // Wealth is reduced by the item's gold value times its quantity, e.g. 3 units at 5
                // each lower base WEALTH by 15.
                if (item.GetAttributeValueOrZero(AttribKeys.GP_VALUE) != 0)
                {
                    ModifyBaseAttribute(AttribKeys.WEALTH,
                                        -item.GetAttributeValueOrZero(AttribKeys.GP_VALUE)*
                                        item.GetAttributeValueOrZero(AttribKeys.QUANTITY));
                }
                item.AttributeModified -= ItemAttributeModified;

                CharacterSignals.ItemDropped.Dispatch(this, item);

                return true;
            }
            else
            {
                return false;
            }
        }

        public override int RemoveItemQuantity(string itemName, int removeQuantity)
        {
            return RemoveItemQuantity(itemName, removeQuantity, true);
        }

        /// <summary>
        /// Takes units from same-name items in list order: with stacks of 3 and 5, removing 4 drops
        /// the first stack whole and leaves 4 in the second. Returns how many units were removed,
        /// which is less than asked when too few are held.
        /// </summary>
        public int RemoveItemQuantity(string itemName, int removeQuantity, bool includeEquipped)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            int removeAmt = removeQuantity;

            float coinAmount = 0;

            IEnumerable<AdventureObject> enumerator;

            enumerator = Items.Where(t => t.Name.Equals(itemName));

            if (!includeEquipped)
            {
                enumerator = enumerator.Where(t => !t.HasAttribute(AttribKeys.EQUIPPED));
            }

            // ToList takes a snapshot because whole stacks are removed from Items inside the loop.
            foreach (var item in enumerator.ToList())
            {
                if (item.Name.Equals(itemName))
                {
                    float qty = item.GetAttributeValueOrZero(AttribKeys.QUANTITY);

                    // A stack larger than what is left is only reduced, keeps its slot and ends
                    // the search.
                    if (qty > removeAmt)
                    {
                        // counted in coinAmount, not by the item handler
                        item.GetAttributeOrAdd(AttribKeys.QUANTITY).Value -= removeAmt;

                        coinAmount -= item.GetAttributeValueOrZero(AttribKeys.GP_VALUE) * removeAmt;
                        removeAmt = 0;

                        CharacterSignals.ItemDropped.Dispatch(this, item);
                        break;
                    }
                    else
                    {
                        if (item.IsAttributeFlagTrue(AttribKeys.EQUIPPED))
                        {
                            UnEquip(item, false);
                        }

                        removeAmt -= (int)qty;
                        coinAmount -= item.GetAttributeValueOrZero(AttribKeys.GP_VALUE) * qty;

                        Items.Remove(item);
                        item.AttributeModified -= ItemAttributeModified;

                        if (!item.HasAttribute(AttribKeys.COIN) && !item.HasAttribute(AttribKeys.TREASURE))
                        {
                            var attrib = GetAttributeOrAdd(AttribKeys.INVENTORY_CURRENT_SIZE);
                            attrib.Value -= 1;
                        }

                        CharacterSignals.ItemDropped.Dispatch(this, item);

                        if (removeAmt == 0)
                        {
                            break;
                        }
                    }
                }
            }

            int itemsRemoved = removeQuantity - removeAmt;

            // The total gold value of removed units, held as a negative amount, is applied to base
            // WEALTH, even when it is 0.
            ModifyBaseAttribute(AttribKeys.WEALTH, coinAmount);

            return itemsRemoved;
        }

        public override AdventureObject Clone()
        {
            return CloneCharacter();
        }
        /// <summary>
        /// Items and EquippedItems are assigned as references, and BaseCharacter points back at
        /// this character; Initialize then replaces EquippedItems through ReEquipItems and computes
        /// the clone's base snapshot and derived values.
        /// </summary>
        public Character CloneCharacter()
        {
            Character clone = new Character
                              {
                                  Guid = Guid,
                                  Gender = Gender,
                                  Race = Race,
                                  Type = Type,
                                  CreationDate = DateTime.UtcNow,
                                  LastModifiedDate = DateTime.UtcNow,
                                  Items = Items,
                                  EquippedItems = EquippedItems,
                                  BaseCharacter = this,
                              };

            CloneTo(clone);

            clone.Initialize();

            return clone;
        }

        /// <summary>
        /// Writes the clone's base attribute snapshot, not its derived current values, plus cloned
        /// items, tags, event groups and requirements into BaseCharacter; Modifiers is assigned by
        /// reference. The base then rebuilds its slots and derived values and is signalled as
        /// reinitialized. Always returns true.
        /// </summary>
        public bool ApplyChangesToBaseCharacter()
        {
            BaseCharacter.Name = Name;
            BaseCharacter.Description = Description;
            BaseCharacter.FullDescription = FullDescription;
            BaseCharacter.ImagePath = ImagePath;

            BaseCharacter.Attributes = m_baseAttributes.ToDictionary(t => t.Key, t => t.Value.Clone());
            BaseCharacter.Modifiers = Modifiers;
            BaseCharacter.Items = Items != null ? Items.Select(t => t.Clone()).ToList() : null;
            BaseCharacter.Tags = Tags.ToDictionary(t => t.Key, t => t.Value);
            BaseCharacter.EventGroups = EventGroups != null ? EventGroups.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;
            BaseCharacter.Requirements = Requirements != null ? Requirements.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;

            BaseCharacter.ReEquipItems();

            BaseCharacter.CalculateAllValues();

            AdventureSignals.CharacterSignals.ReInitialized.Dispatch(BaseCharacter);

            return true;
        }

        /// <summary>
        /// Moving an item to the inventory frees its slots but also removes its INVENTORY_SLOTS
        /// from the maximum, so with max 12 from a backpack giving 4 and 9 slots used, 9 &gt;= 8
        /// and the unequip is refused.
        /// </summary>
        public bool UnEquip(AdventureObject item, bool toInventory = true)
        {
            // prevent us from un-equiping items when we have increased the max slots to dangerous level.
            if (toInventory && GetAttributeValueOrZero(AttribKeys.INVENTORY_CURRENT_SIZE) >=
                (GetAttributeValueOrZero(AttribKeys.INVENTORY_MAX_SIZE) - item.GetAttributeValueOrZero(AttribKeys.INVENTORY_SLOTS)))
            {
                return false;
            }

            if (item.HasAttribute(AttribKeys.EQUIPPABLE) && item.IsAttributeFlagTrue(AttribKeys.EQUIPPED))
            {
                UnEquipItemFromSlots(item);
                item.SetAttribute(AttribKeys.EQUIPPED, false);
                EquippedItems.Remove(item);

                CalculateAllValues();

                CharacterSignals.EquippedItemsUpdated.Dispatch(this, item);

                return true;
            }

            return false;
        }

        /// <summary>
        /// An item needs EQUIPPABLE, must not already be flagged EQUIPPED and must win a slot; the
        /// flag, list and derived values change only after the slot is taken.
        /// </summary>
        public bool Equip(AdventureObject item)
        {
            if (item.HasAttribute(AttribKeys.EQUIPPABLE) && !item.IsAttributeFlagTrue(AttribKeys.EQUIPPED)
                && EquipItemInSlots(item))
            {
                item.SetAttribute(AttribKeys.EQUIPPED, true);
                EquippedItems.Add(item);

                CalculateAllValues();

                CharacterSignals.EquippedItemsUpdated.Dispatch(this, item);

                return true;
            }

            return false;
        }


        /// <summary>
        /// The order of checks sets precedence: a one-handed marker or a weapon without TWO_HANDED
        /// goes first (&amp;&amp; binds tighter than ||), then two-handed, complete set, single
        /// worn slots and accessories. An item with none of these attributes returns true and is
        /// equipped without taking any slot.
        /// </summary>
        private bool EquipItemInSlots(AdventureObject item)
        {
            if (item.HasAttribute(AttribKeys.ONLY_ONE_HAND) || 
                item.HasAttribute(AttribKeys.WEAPON) && !item.HasAttribute(AttribKeys.TWO_HANDED))
            {
                return EquipSingleHandedItemInSlots(item);
            }
            else if (item.HasAttribute(AttribKeys.TWO_HANDED))
            {
               return EquipDoubleHandedItemInSlots(item);
            }
            else if (item.HasAttribute(AttribKeys.IS_COMPLETE_SET))
            {
                return EquipCompleteSetItemInSlots(item);
            }
            else if (item.HasAttribute(AttribKeys.WEAR_ON_HEAD))
            {
                return EquipItemInSlots(item, ref m_equippedWornHead);
            }
            else if (item.HasAttribute(AttribKeys.WEAR_ON_TORSO))
            {
                return EquipItemInSlots(item, ref m_equippedWornTorso);
            }
            else if (item.HasAttribute(AttribKeys.WEAR_ON_LEGS))
            {
                return EquipItemInSlots(item, ref m_equippedWornLegs);
            }
            else if (item.HasAttribute(AttribKeys.WEAR_ON_FEET))
            {
                return EquipItemInSlots(item, ref m_equippedWornFeet);
            }
            else if (item.HasAttribute(AttribKeys.WEAR_ON_HANDS))
            {
                return EquipItemInSlots(item, ref m_equippedWornHands);
            }
            else if (item.HasAttribute(AttribKeys.BACKPACK))
            {
                return EquipItemInSlots(item, ref m_equippedBackpack);
            }
            else if (item.HasAttribute(AttribKeys.ACCESSORY))
            {
                return EquipAccessoryItemInSlots(item);
            }

            return true;
        }

        /// <summary>
        /// Fills the slot passed by ref only when it is empty, so a second head item, say, is
        /// refused rather than swapped.
        /// </summary>
        private bool EquipItemInSlots(AdventureObject item, ref AdventureObject slot)
        {
            if (slot == null)
            {
                slot = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Left hand is filled before right; two one-handed items fill both and a third is refused.
        /// </summary>
        private bool EquipSingleHandedItemInSlots(AdventureObject item)
        {
            if (m_equippedHandLeft == null)
            {
                m_equippedHandLeft = item;
                return true;
            }
            else if (m_equippedHandRight == null)
            {
                m_equippedHandRight = item;
                return true;
            }

            return false;
        }

        private bool EquipAccessoryItemInSlots(AdventureObject item)
        {
            if (m_equippedAccessory1 == null)
            {
                m_equippedAccessory1 = item;
                return true;
            }
            else if (m_equippedAccessory2 == null)
            {
                m_equippedAccessory2 = item;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs both hands empty and puts the same item in both slots.
        /// </summary>
        public bool EquipDoubleHandedItemInSlots(AdventureObject item)
        {
            if (m_equippedHandLeft == null && m_equippedHandRight == null)
            {
                m_equippedHandLeft = item;
                m_equippedHandRight = item;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs head, torso, legs, hands and feet all empty and fills all five with the same item;
        /// the backpack slot is not involved.
        /// </summary>
        public bool EquipCompleteSetItemInSlots(AdventureObject item)
        {
            if (m_equippedWornHead == null && m_equippedWornTorso == null && m_equippedWornLegs == null && m_equippedWornHands == null && m_equippedWornFeet == null)
            {
                m_equippedWornHead = item;
                m_equippedWornTorso = item;
                m_equippedWornLegs = item;
                m_equippedWornHands = item;
                m_equippedWornFeet = item;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks every slot rather than stopping at the first match, because two-handed and
        /// complete-set items fill several slots.
        /// </summary>
        private bool UnEquipItemFromSlots(AdventureObject item)
        {
            bool didUnEquip = false;

            if (m_equippedHandRight == item)
            {
                m_equippedHandRight = null;
                didUnEquip = true;
            }

            if (m_equippedHandLeft == item)
            {
                m_equippedHandLeft = null;
                didUnEquip = true;
            }

            if (m_equippedWornHead == item)
            {
                m_equippedWornHead = null;
                didUnEquip = true;
            }

            if (m_equippedWornTorso == item)
            {
                m_equippedWornTorso = null;
                didUnEquip = true;
            }

            if (m_equippedWornLegs == item)
            {
                m_equippedWornLegs = null;
                didUnEquip = true;
            }

            if (m_equippedWornFeet == item)
            {
                m_equippedWornFeet = null;
                didUnEquip = true;
            }

            if (m_equippedWornHands == item)
            {
                m_equippedWornHands = null;
                didUnEquip = true;
            }

            if (m_equippedBackpack == item)
            {
                m_equippedBackpack = null;
                didUnEquip = true;
            }

            if (m_equippedAccessory1 == item)
            {
                m_equippedAccessory1 = null;
                didUnEquip = true;
            }

            if (m_equippedAccessory2 == item)
            {
                m_equippedAccessory2 = null;
                didUnEquip = true;
            }

            return didUnEquip;
        }

        /// <summary>
        /// Rebuilds slots and EquippedItems from the EQUIPPED flags on held items, in list order,
        /// so when two items claim one slot the later one ends up unequipped with its flag false.
        /// </summary>
        public bool ReEquipItems()
        {
            EquippedItems = new List<AdventureObject>();
            ClearAllEquipmentSlots();

            if (Items == null)
            {
                return false;
            }

            foreach (var item in Items)
            {
                if (item.GetAttributeValueOrZero(AttribKeys.QUANTITY).EpsilonZero())
                {
                    // Items with no or zero quantity are normalized to 1.
                    item.SetAttribute(AttribKeys.QUANTITY, 1);
                }

                // held stacks are watched as acquired ones are
                item.AttributeModified -= ItemAttributeModified;
                // Removing the handler first keeps it from being attached twice on a repeated
                // call; removing a handler that was never attached has no effect.
                item.AttributeModified += ItemAttributeModified;

                if (item.IsAttributeFlagTrue(AttribKeys.EQUIPPED))
                {
                    // The flag is cleared first because Equip refuses items already flagged
                    // EQUIPPED.
                    item.SetAttribute(AttribKeys.EQUIPPED, false);
                    Equip(item);
                }
            }

            return true;
        }

        private void ClearAllEquipmentSlots()
        {
            m_equippedHandLeft = null;
            m_equippedHandRight = null;
            m_equippedWornHead = null;
            m_equippedWornTorso = null;
            m_equippedWornLegs = null;
            m_equippedWornFeet = null;
            m_equippedWornHands = null;
            m_equippedBackpack = null;
            m_equippedAccessory1 = null;
            m_equippedAccessory2 = null;
        }

        /// <summary>
        /// A quantity change on a held item signals acquisition or a drop by its sign, then moves
        /// current WEALTH by gold value times change, e.g. +2 units at 5 each adds 10.
        /// </summary>
        private void ItemAttributeModified(object sender, AttributeModifiedEventArgs e)
        {
            if (e.Key == AttribKeys.QUANTITY)
            {
                if (e.Amount > 0)
                {
                    CharacterSignals.ItemsAquired.Dispatch(this, new List<AdventureObject>{ e.Target });
                }
                else if(e.Amount < 0)
                {
                    CharacterSignals.ItemDropped.Dispatch(this, e.Target);
                }

                ModifyAttribute(AttribKeys.WEALTH, e.Target.GetAttributeValueOrZero(AttribKeys.GP_VALUE) * e.Amount);
            }

        }

    }
}
