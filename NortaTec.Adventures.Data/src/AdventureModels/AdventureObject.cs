/*
 * Base model for adventure things that carry attributes, modifiers, tags, event groups,
 * requirements and an inventory of other objects. Attributes are keyed by string and bound to
 * definitions from the static AttributeDefinitions table, either by Initialize after loading or by
 * AddAttribute when a missing key is first written. The SetAttribute overloads, ModifyAttribute
 * and ResetAttribute report each change through OnAttributeModified, which raises
 * AttributeModified with the key and the delta; RemoveAttribute and AddAttribute raise nothing.
 * The inventory methods share the Items list and the QTY attribute: currency stacks into one
 * entry, other items with a quantity split into one clone per unit, and removal counts QTY down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// Base type for all Adventure things (rooms, actors, items)
    /// </summary>
    public class AdventureObject
    {
        /// <summary>
        /// Set from the static counter in the constructor and never carried over by CloneTo, so a
        /// clone gets its own number rather than its source's.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public readonly long InstanceId;
        /// <summary>
        /// Shared by all instances and starting at 0, so the first object constructed gets
        /// InstanceId 0.
        /// </summary>
        static long m_nextInstanceId;
        /// <summary>
        /// Backing field for PluralName; null or empty makes the getter fall back to Name.
        /// </summary>
        string m_pluralName;

        /// <summary>
        /// Holding attribute definitions for objects..
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public static IDictionary<string, AdventureAttributeDefinition> AttributeDefinitions { get; set; }

        /// <summary>
        /// The main strength attributes
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public static string[] PrimeAttributeKeys { get; set; }

        /// <summary>
        /// The adds attributes
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public static string[] AddsAttributeKeys { get; set; }

        /// <summary>
        /// Minimum number of extra channels before subtracting total-50%
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public static float AddsOverValue { get; set; }

        /// <summary>
        /// The name of this object
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The plural name of this object
        /// </summary>
        public string PluralName
        {
            get
            {
                // For example, an object named "Goblin" with no plural set reports "Goblin" as its
                // plural.
                return !string.IsNullOrEmpty(m_pluralName) ? 
                    m_pluralName : 
                    Name;
                    
            }
            set
            {
                m_pluralName = value;
            }
        }

        /// <summary>
        /// The description about this object
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// A fuller description, usually in the context of bard storytelling
        /// </summary>
        public string FullDescription { get; set; }

        /// <summary>
        /// The path to this object's image, if it exists
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// The key / switch to play for this object
        /// </summary>
        public string SoundKey { get; set; }

        /// <summary>
        /// Attributes that define this object and its state
        /// </summary>
        public Dictionary<string, AdventureAttribute> Attributes { get; set; }

        /// <summary>
        /// Modifiers that update attribute values while this object is active
        /// </summary>
        public Dictionary<string, List<AdventureModifier>> Modifiers { get; set; }

        /// <summary>
        /// Story emitting events
        /// </summary>
        public Dictionary<string, AdventureEventGroup> EventGroups { get; set; }

        /// <summary>
        /// SetTag adds or overwrites a key, and GetTagOrNull returns null for a missing one.
        /// </summary>
        public Dictionary<string, string> Tags { get; set; }

        /// <summary>
        /// The constructor does not create this dictionary, so it may be null; CloneTo passes null
        /// through unchanged.
        /// </summary>
        public Dictionary<string, AdventureAttribute> Requirements { get; set; }

        /// <summary>
        /// An event that fires when an attribute on this object is updated.
        /// </summary>
        public System.EventHandler<AttributeModifiedEventArgs> AttributeModified;

        /// <summary>
        /// The items in this object's inventor
        /// </summary>
        public List<AdventureObject> Items { get; set; }

        /// <summary>
        /// Runs once before the type is first used, so the static tables start empty rather than
        /// null and the lookups in Initialize and AddAttribute simply miss until definitions are
        /// added.
        /// </summary>
        static AdventureObject()
        {
            AttributeDefinitions = new Dictionary<String, AdventureAttributeDefinition>();
            
            PrimeAttributeKeys = new string[0];

            AddsAttributeKeys = new string[0];
        }


        /// <summary>
        /// Initialize a new instance of the AdventureObject object.
        /// </summary>
        public AdventureObject()
        {
            // Post-increment: this object takes the current counter value, then the counter moves
            // on by one.
            InstanceId = m_nextInstanceId++;
            // String fields start empty rather than null; Items, EventGroups and Requirements are
            // left null here.
            Name = string.Empty;
            Description = string.Empty;
            FullDescription = string.Empty;
            ImagePath = string.Empty;
            SoundKey = string.Empty;
            // Attributes, Modifiers and Tags must stay non-null, because CloneTo, HasAttribute and
            // the attribute getters use them without null checks.
            Attributes = new Dictionary<string, AdventureAttribute>();
            Modifiers = new Dictionary<string, List<AdventureModifier>>();
            Tags = new Dictionary<string, string>();
        }

        /// <summary>
        /// Only attributes that have no definition yet are touched. Each gets its Key from the
        /// dictionary key, even when no definition is found, and then a definition if the table has
        /// one.
        /// </summary>
        public virtual void Initialize()
        {            
            foreach(var attr in Attributes)
            {
                if(attr.Value.AttributeDefinition == null)
                {
                    attr.Value.Key = attr.Key;

                    AdventureAttributeDefinition realDef;
                    if(AttributeDefinitions.TryGetValue(attr.Key, out realDef))
                    {
                        attr.Value.AttributeDefinition = realDef;

                        // A flag attribute is set to 1 whatever value was loaded, so after
                        // Initialize it reads true through IsAttributeFlagTrue.
                        if(realDef.ValueType == AdventureAttributeValueType.Flag)
                        {
                            attr.Value.Value = 1;
                        }
                    }
                }
            }

            // Items are initialized recursively, and a null list is replaced with an empty one, so
            // Items is non-null once Initialize has run.
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    item.Initialize();
                }
            }
            else
            {
                Items = new List<AdventureObject>();
            }

            if (EventGroups != null)
            {
                foreach (var pair in EventGroups)
                {
                    // Each group is given its dictionary key as its Name before its own Initialize
                    // runs.
                    pair.Value.Name = pair.Key;
                    pair.Value.Initialize();
                }
            }
        }

        /// <summary>
        /// Set a tag on this object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public virtual void SetTag(string key, string value)
        {
            // The indexer adds a new key or replaces the value of an existing one without error.
            Tags[key] = value;
        }

        /// <summary>
        /// Does this object have a value
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public bool HasAttribute(string key)
        {
            // An attribute holding 0 still counts as present; only RemoveAttribute, or
            // SetAttribute with false, makes this return false.
            return Attributes.ContainsKey(key);
        }

        /// <summary>
        /// Get the attribute object, or 0 if this object
        /// does not have the object
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public AdventureAttribute GetAttributeOrNull(string key)
        {
            AdventureAttribute valueObject;
            // On a miss TryGetValue leaves null in valueObject, and that null is returned.
            Attributes.TryGetValue(key, out valueObject);

            return valueObject;
        }

        /// <summary>
        /// Gets an attribute or adds it to the player
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public AdventureAttribute GetAttributeOrAdd(string key)
        {
            AdventureAttribute attribute;

            // A missing key is added with value 0 through AddAttribute, and no AttributeModified
            // event is raised for it.
            if (!Attributes.TryGetValue(key, out attribute))
            {
                attribute = AddAttribute(key, 0);
            }
            return attribute;
        }

        /// <summary>
        /// Get the attribute value, or 0 if this object
        /// does not have the object
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public float GetAttributeValueOrZero(string key)
        {
            AdventureAttribute valueObject;
            if (Attributes.TryGetValue(key, out valueObject))
            {
                return valueObject.Value;
            }
            return 0;
        }

        /// <summary>
        /// Is the flag heald set to 1 (through the magic of floats)
        /// </summary>
        /// <param name="flagName"></param>
        /// <returns></returns>
        public bool IsAttributeFlagTrue(string key)
        {
            // Any positive value counts as true; a missing key reads as 0 and so counts as false,
            // as does a negative value.
            return GetAttributeValueOrZero(key) > 0;
        }

        /// <summary>
        /// Set an attribute to true when not TRUE, and remove when
        /// FALSE
        /// </summary>
        /// <param name="key"></param>
        /// <param name="newValue"></param>
        public virtual AdventureAttribute SetAttribute(string key, bool newValue)
        {
            // False removes the attribute instead of storing 0, raises no event, and returns the
            // removed attribute or null. True stores 1 through the float overload, which does
            // raise the event.
            if (newValue == false)
            {
                return RemoveAttribute(key);
            }
            else
            {
                return SetAttribute(key, 1);
            }
        }

        /// <summary>
        /// The event reports the change, not the new value. Setting 7 on an attribute holding 3
        /// reports 4, setting 7 on a missing key reports 7, and the event still fires when the
        /// delta is 0.
        /// </summary>
        public virtual AdventureAttribute SetAttribute(string key, float newValue)
        {
            AdventureAttribute attribute;
            var delta = 0f;
            if (Attributes.TryGetValue(key, out attribute))
            {
                delta = newValue - attribute.Value;
                attribute.Value = newValue;
            }
            else
            {
                delta = newValue;
                attribute = AddAttribute(key, newValue);
            }
            OnAttributeModified(key, delta);
            return attribute;
        }

        /// <summary>
        /// Works like the key overload but uses definition.Key, and when the attribute is missing
        /// it attaches the given definition directly instead of looking one up; an existing
        /// attribute keeps the definition it already has.
        /// </summary>
        public virtual AdventureAttribute SetAttribute(AdventureAttributeDefinition definition, float newValue)
        {
            AdventureAttribute attribute;
            var delta = 0f;
            if (Attributes.TryGetValue(definition.Key, out attribute))
            {
                delta = newValue - attribute.Value;
                attribute.Value = newValue;
            }
            else
            {
                delta = newValue;
                attribute = new AdventureAttribute
                {
                    AttributeDefinition = definition,
                    Value = newValue,
                    Key = definition.Key
                };
                Attributes.Add(definition.Key, attribute);
            }
            OnAttributeModified(definition.Key, delta);
            return attribute;
        }

        /// <summary>
        /// This base version builds a new AdventureObject and fills it through the virtual CloneTo,
        /// so the copy has a fresh InstanceId.
        /// </summary>
        public virtual AdventureObject Clone()
        {
            var clone = new AdventureObject();
            CloneTo(clone);
            return clone;
        }

        /// <summary>
        /// Every collection is rebuilt with cloned entries, but attribute definitions stay shared
        /// because AdventureAttribute.Clone copies the reference. AttributeModified subscribers are
        /// not copied.
        /// </summary>
        protected virtual void CloneTo(AdventureObject other)
        {
            other.Name = Name;
            // This copies the getter's result, so an unset plural is stored in the clone as the
            // source's Name; renaming the clone later leaves its plural unchanged.
            other.PluralName = PluralName;
            other.Description = Description;
            other.FullDescription = FullDescription;
            other.ImagePath = ImagePath;
            other.SoundKey = SoundKey;

            var attribs = new Dictionary<string, AdventureAttribute>();
            foreach (var attrEntry in Attributes)
            {
                attribs.Add(attrEntry.Key, attrEntry.Value.Clone());
            }
            other.Attributes = attribs;

            var mods = new Dictionary<string, List<AdventureModifier>>();
            foreach (var entry in Modifiers)
            {
                mods.Add(entry.Key, new List<AdventureModifier>(
                    entry.Value.Select(t => t.Clone())));
            }
            other.Modifiers = mods;

            other.Tags = Tags.ToDictionary(t => t.Key, t => t.Value);

            // Each item is cloned through its own virtual Clone, which gives a deep copy of the
            // inventory.
            other.Items = Items != null ? Items.Select(t => t.Clone()).ToList() : null;
            other.EventGroups = EventGroups != null ? EventGroups.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;

            other.Requirements = Requirements != null ? Requirements.ToDictionary(t => t.Key, t => t.Value.Clone()) : null;
        }

        /// <summary>
        /// Modify an attribute by the delta amount
        /// </summary>
        /// <param name="key"></param>
        /// <param name="amount"></param>
        public virtual AdventureAttribute ModifyAttribute(string key, float amount)
        {
            // A missing key starts at 0, so ModifyAttribute("HP", -3) on an object without HP
            // leaves -3. The event reports the amount passed in.
            var att = GetAttributeOrAdd(key);
            att.Value += amount;
            OnAttributeModified(key, amount);

            return att;
        }

        public string GetTagOrNull(string key)
        {
            string val = null;
            Tags.TryGetValue(key, out val);
            return val;
        }

        public AdventureObject GetItemOrNull(string key)
        {
            AdventureObject value = null;

            if (Items != null)
            {
                // The name match ignores case using the invariant culture and returns the first
                // match; the result is null when Items is null or nothing matches.
                value = Items.FirstOrDefault(t => t.Name.Equals(key, StringComparison.InvariantCultureIgnoreCase));
            }

            return value;
        }

        /// <summary>
        /// When a definition exists, the attribute is stored under the definition's Key rather than
        /// the key passed in. Dictionary.Add throws on a duplicate key, and both callers reach this
        /// method only after TryGetValue has missed.
        /// </summary>
        private AdventureAttribute AddAttribute(string key, float newValue)
        {
            AdventureAttributeDefinition attributeDefinition;

            AdventureAttribute attribute;
            if (AttributeDefinitions.TryGetValue(key, out attributeDefinition))
            {
                attribute = new AdventureAttribute
                {
                    AttributeDefinition = attributeDefinition,
                    Value = newValue,
                    Key = attributeDefinition.Key
                };
                Attributes.Add(attributeDefinition.Key, attribute);
            }
            else
            {
                attribute = new AdventureAttribute
                {
                    Value = newValue,
                    Key = key
                };
                Attributes.Add(key, attribute);
            } 

            return attribute;
        }

        /// <summary>
        /// remove an attribute from the object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="newValue"></param>
        public virtual AdventureAttribute RemoveAttribute(string key)
        {
            AdventureAttribute attribute;

            // Returns the removed attribute, or null when the key was absent; no AttributeModified
            // event is raised.
            if (Attributes.TryGetValue(key, out attribute))
            {
                Attributes.Remove(key);
            }

            return attribute;
        }

        /// <summary>
        /// Aquire some items, they may be merged into existing entries
        /// based on the item def
        /// </summary>
        /// <param name="newValue"></param>
        public virtual AcquireItemsResult AquireItems(ICollection<AdventureObject> items)
        {
            // Incoming objects are added by reference, apart from the per-unit clones made for
            // quantities above 1.
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            var result = new AcquireItemsResult();

            foreach (var item in items)
            {
                //Deal with currency, stack every time
                if (item.HasAttribute("COIN") || item.HasAttribute("TREAS"))
                {
                    // This name match uses plain Equals, so it is case-sensitive. Holding an entry
                    // of 10 coins and acquiring a same-named item with QTY 5 leaves one entry with
                    // QTY 15, and the incoming object is not added.
                    var existing = Items.FirstOrDefault(t => t.Name.Equals(item.Name));
                    if (existing != null)
                    {
                        existing.ModifyAttribute("QTY", item.GetAttributeValueOrZero("QTY"));
                    }
                    else
                    {
                        Items.Add(item);
                    }
                }
                    //Special casing monsters
                else if (item is Monster)
                {
                    // A Monster is appended as it is, whatever its QTY.
                    Items.Add(item);
                }
                else
                {
                    // QTY is truncated to int. QTY 3 adds three clones, each with QTY 1, and
                    // leaves the original out, while a QTY of 0, 1 or none adds the original once.
                    var qty = (int)item.GetAttributeValueOrZero("QTY");

                    if (qty > 1)
                    {
                        for(var i = 0; i < qty; i++)
                        {
                            var itemClone = item.Clone();
                            itemClone.SetAttribute("QTY", 1);
                            Items.Add(itemClone);
                        }
                    }
                    else
                    {
                        Items.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Remove a list of items from the object
        /// </summary>
        /// <param name="items"></param>
        public virtual void RemoveItems(ICollection<AdventureObject> items)
        {
            // With no list there is nothing to remove, so an empty list is created. List.Remove
            // takes out the first entry that Equals each given item; AdventureObject does not
            // override Equals, so for a plain AdventureObject this compares references.
            if (Items == null)
            {
                Items = new List<AdventureObject>();
                return;
            }

            foreach (var item in items)
            {
                Items.Remove(item);
            }
        }

        /// <summary>
        /// Remove an item from this object
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool RemoveItem(AdventureObject item)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            // Returns false when the item is not in the list.
            return Items.Remove(item);
        }

        /// <summary>
        /// The loop walks a snapshot copy so entries can be removed from Items during it; the name
        /// match is case-sensitive. It returns how many units were actually removed. With two
        /// "Arrow" entries of QTY 3 and 4, removing 5 drops the first entry (2 still to remove),
        /// cuts the second to QTY 2 and returns 5; removing 10 drops both and returns 7.
        /// </summary>
        public virtual int RemoveItemQuantity(string itemName, int removeQuantity)
        {
            if (Items == null)
            {
                Items = new List<AdventureObject>();
            }

            var returnVal = removeQuantity;

            foreach (var item in Items.ToList())
            {
                if (item.Name.Equals(itemName))
                {
                    // A missing or zero QTY counts as one unit.
                    var currentQuantity = Math.Max(item.GetAttributeValueOrZero("QTY"), 1f);
                    if (currentQuantity > removeQuantity)
                    {
                        // The comparison is strict, so when the entry holds exactly the amount
                        // requested, the else branch removes the entry instead of leaving it at
                        // QTY 0.
                        item.ModifyAttribute("QTY", -removeQuantity);
                        removeQuantity = 0;
                        break;
                    }
                    else
                    {
                        removeQuantity -= (int)currentQuantity;
                        Items.Remove(item);
                    }
                }
            }
            return returnVal - removeQuantity;
        }

        public AdventureEventGroup GetEventGroupOrNull(string key)
        {
            AdventureEventGroup value = null;
            if (EventGroups != null)
            {
                // Returns null when EventGroups is null or the key is missing.
                EventGroups.TryGetValue(key, out value);
            }

            return value;
        }

        public bool HasItem(string itemName)
        {
            if (Items == null)
            {
                return false;
            }

            // Name matching ignores case, as in GetItemOrNull.
            return Items.Exists(t => t.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase));
        }

        public int GetQuantityOfItem(string itemName)
        {
            if (Items == null)
            {
                return 0;
            }

            // Adds up QTY over every case-insensitive name match and truncates the float sum to
            // int; an entry with no QTY adds 0.
            return (int)Items.Where(t => t.Name.Equals(itemName, StringComparison.InvariantCultureIgnoreCase)).Sum(t => t.GetAttributeValueOrZero("QTY"));
        }

        public virtual DeathData DeadCheck()
        {
            // This base version returns a newly constructed DeathData without reading any
            // attribute.
            return new DeathData();
        }

        public virtual void ResetAttribute(string attribute)
        {
            // Sets the value to 0 instead of removing it, so HasAttribute stays true and the event
            // reports minus the old value; a missing key is added at 0 and reports 0.
            SetAttribute(attribute, 0);
        }

        protected virtual void OnAttributeModified(string attribute, float amount)
        {
            // The event args carry the object, the key and the change amount, not the resulting
            // value.
            if (AttributeModified != null)
            {
                AttributeModified(this, new AttributeModifiedEventArgs { Target = this, Key = attribute, Amount = amount });
            }
        }
    }
}
