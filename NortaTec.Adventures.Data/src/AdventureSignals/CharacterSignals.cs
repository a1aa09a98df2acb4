using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Signals;
using System;
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureSignals
{
    /// <summary>
    /// Signals related to the character attribute changes 
    /// </summary>
    public static class CharacterSignals
    {
        /// <summary>
        /// Args - Target, Key, Amount
        /// </summary>
        public static Signal<Character, AdventureAttribute, float> AttributeUpdated = new Signal<Character, AdventureAttribute, float>();

        /// <summary>
        /// Args - Target, Tag, Value
        /// </summary>
        public static Signal<Character, string, string> TagUpdated = new Signal<Character, string, string>();

        /// <summary>
        /// Args - Target, List of items to add
        /// </summary>
        public static Signal<Character, ICollection<AdventureObject>> ItemsAquired = new Signal<Character, ICollection<AdventureObject>>();

        /// <summary>
        /// Args - Target, Item to drop
        /// </summary>
        public static Signal<Character, AdventureObject> ItemDropped = new Signal<Character, AdventureObject>();

        /// <summary>
        /// Item was equiped or unequiped
        /// </summary>
        public static Signal<Character, AdventureObject> EquippedItemsUpdated = new Signal<Character, AdventureObject>();

        /// <summary>
        /// Character was reinitialized
        /// </summary>
        public static Signal<Character> ReInitialized = new Signal<Character>();

        public static Signal<Character> CharacterDied = new Signal<Character>();

        public static Signal<Character, AcquireItemsResult, Action<AcquireItemsResult>> ItemsDoNotFit = new Signal<Character, AcquireItemsResult, Action<AcquireItemsResult>>();

        public static Signal<object> CompleteFullInventoryManagement = new Signal<object>();

        /// <summary>
        /// Raised when a user character spends character attribute points
        /// </summary>
        public static Signal<Character> AdventurePointsSpent = new Signal<Character>();

        /// <summary>
        /// Raised when all user characters are loaded in the quest journal
        /// </summary>
        public static Signal AllCharactersLoaded = new Signal();

        public static Signal<Character> CharacterCreated = new Signal<Character>();

        public static Signal<Character> CharacterDeleted = new Signal<Character>();
    }
}
