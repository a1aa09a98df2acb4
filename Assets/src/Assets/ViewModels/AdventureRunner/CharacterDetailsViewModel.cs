/*
 * Presents one character's stats for display: name, image, kindred, class, formatted attribute
 * values, the equipped item list and a per-attribute comparison against the character's base.
 * Derived classes set the character through InitializeCharacter. After that, the character signals
 * subscribed in the constructor keep the text current, updating a single string for known keys and
 * rebuilding the attribute dictionaries for any other key.
 */
using Assets.ViewModels.Common;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using SimpleBind.EventBinding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
    public class CharacterDetailsViewModel
    {
        #region Construction

        public CharacterDetailsViewModel()
        {
            // These signals arrive for any character. The reinitialize and attribute handlers
            // compare against Character; the equipped-items handler does not.
            CharacterSignals.ReInitialized.AddListener(OnCharacterReInitialized);
            CharacterSignals.EquippedItemsUpdated.AddListener(OnEquippedItemsUpdated);
            CharacterSignals.AttributeUpdated.AddListener(OnAttributeUpdated);
        }

        #endregion Construction

        #region Properties

        public CommonHeaderViewModel Header { get; protected set; }

        public string ImagePath { get; private set; }

        public string Name { get; private set; }

        public Character Character { get; private set; }

        public Dictionary<string, AdventureAttribute> Attributes { get; private set; }

        public Dictionary<string, AdventureAttribute> AttributesBase { get; private set; }

        public Dictionary<string, int> AttributesDelta { get; private set; }

        public string Kindred { get; private set; }

        public string Level { get; private set; }

        public string ClassType { get; private set; }

        public string DamageValue { get; private set; }

        public string AddsValue { get; private set; }

        public string ArmorValue { get; private set; }

        public string AdventurePoints { get; private set; }

        public string GoldValue { get; private set; }

        public IList<EquippedItemViewModel> EquippedItems { get; private set; }

        public string NoInventoryText { get; private set; }

        #endregion

        #region Signal Handlers

        private void OnCharacterReInitialized(Character character)
        {
            // Before InitializeCharacter has run, Character is null, so a reinitialize signal only
            // logs the error.
            if (this.Character == character)
            {
                InitializeCharacter(character);
            }
            else
            {
                Debug.LogError("Current Character does not equal Signal Character");
            }
        }

        /// <summary>
        /// Initializes the data that is displayed on the screen
        /// </summary>
        /// <param name="character"></param>
        protected void InitializeCharacter(Character character)
        {
            Character = character;
            Name = Character.Name;
            ImagePath = Character.ImagePath;

            Kindred = string.Format("{0}", Character.Race.Name);
            Level = string.Format("{0}", Character.GetAttributeValueOrZero("LVL"));
            ClassType = Character.Type.Name;
            DamageValue = string.Format("{0}", Character.GetAttributeValueOrZero("DICE"));
            AddsValue = Character.GetAttributeValueOrZero("ADDS").ToString();
            AdventurePoints = Character.GetAttributeValueOrZero("AP").ToString();
            ArmorValue = Character.GetAttributeValueOrZero("HITS").ToString();
            GoldValue = Character.GetAttributeValueOrZero("GOLD").ToString();

            // Attributes must be built before the equipped list only by convention; both read the
            // Character just assigned above.
            BuildPrimeAttributes();

            BuildEquippedList();
        }

        private void OnAttributeUpdated(Character character, AdventureAttribute attribute, float changeAmount)
        {
            if (character == Character)
            {
                switch (attribute.Key)
                {
                    case "LVL":
                        // Level is reread from the character rather than taken from the attribute
                        // passed with the signal.
                        Level = string.Format("{0}", Character.GetAttributeValueOrZero("LVL"));
                        break;

                    case "DICE":
                        DamageValue = string.Format("{0}", attribute.Value);
                        break;

                    case "ADDS":
                        AddsValue = attribute.Value.ToString();
                        break;

                    case "AP":
                        AdventurePoints = attribute.Value.ToString();
                        break;

                    case "HITS":
                        ArmorValue = attribute.Value.ToString();
                        break;

                    case "GOLD":
                        GoldValue = attribute.Value.ToString();
                        break;

                    default:
                        // Any other key, such as a prime attribute, rebuilds Attributes,
                        // AttributesBase and AttributesDelta from the character.
                        BuildPrimeAttributes();
                        break;
                }
            }
        }

        private void OnEquippedItemsUpdated(Character character, AdventureObject item)
        {
            // Rebuilds from the held Character, whichever character the signal names.
            BuildEquippedList();
        }
        #endregion Signal Handlers

        #region Helpers

        private void BuildEquippedList()
        {
            // Exactly one of EquippedItems and NoInventoryText ends up non-null: the list when at
            // least one item is equipped, the message otherwise.
            EquippedItems = null;
            if (Character != null && Character.EquippedItems != null && Character.EquippedItems.Any())
            {
                NoInventoryText = null;
                // A new list of item view models is created on each rebuild, one per equipped
                // item.
                EquippedItems = Character.EquippedItems.Select(t => new EquippedItemViewModel(Character, t)).ToList();
            }
            else
            {
                NoInventoryText = "You have nothing equipped!";
                EquippedItems = null;
            }
        }

        private void BuildPrimeAttributes()
        {
            // A new dictionary keyed by attribute key is built on every call.
            Attributes = Character.Attributes.ToDictionary(t => t.Key, t => t.Value);

            // Create Stats Comparison
            if (Character.BaseCharacter == null)
            {
                // With no base character, both properties refer to the same dictionary and
                // AttributesDelta is left as it was.
                AttributesBase = Attributes;
            }
            else
            {
                AttributesBase = Character.BaseCharacter.Attributes.ToDictionary(t => t.Key, t => t.Value);

                if (AttributesDelta != null)
                {
                    // The delta dictionary is reused but emptied first, so the Add below cannot
                    // collide with a key from an earlier build.
                    AttributesDelta.Clear();
                }
                else
                {
                    AttributesDelta = new Dictionary<string, int>();
                }

                foreach(string key in Attributes.Keys)
                {
                    if (AttributesBase.ContainsKey(key))
                    {
                        // The sign of the comparison marks the change. A current value of 14
                        // against a base of 12 gives a positive entry, equal values give zero and
                        // a lower value gives a negative entry. Keys absent from the base get no
                        // entry.
                        int change = Attributes[key].Value.CompareTo(AttributesBase[key].Value);

                        AttributesDelta.Add(key, change);
                    }
                }
            }
        }

        #endregion Helpers
    }
}
