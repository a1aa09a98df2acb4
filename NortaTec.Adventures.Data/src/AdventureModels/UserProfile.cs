/*
 * Holds a player's profile data (owned adventures, achievements, hearts, gems and account flags)
 * and reports changes through UserSignals: selecting a character and changing attributes each
 * dispatch a signal.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureSignals;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class UserProfile : AdventureObject
    {
        private Guid _currentCharacterGuid;

        public Guid Guid { get; set; }
        public List<AchievementRecord> Achievements { get; set; }
        public List<String> AdventuresOwned { get; set; }
        public int CurrentHearts { get; set; }
        public int CurrentGems { get; set; }

        public String AccountId { get; set; }

        // Connection Info
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public Boolean IsGoogleConnected { get; set; }
        public Boolean IsFacebookConnected { get; set; }
        public Boolean IsAdmin { get; set; }

        public Guid CurrentCharacterGuid
        {
            get { return _currentCharacterGuid; }
            set
            {
                // The signal fires on every assignment, including when the value is unchanged.
                _currentCharacterGuid = value;
                UserSignals.SelectedCharacterChanged.Dispatch(_currentCharacterGuid);
            }
        }

        public UserProfile()
        {
            // A new profile starts with zero hearts and gems and empty lists, so callers can add
            // to AdventuresOwned and Achievements straight away.
            CurrentHearts = 0;
            CurrentGems = 0;
            AdventuresOwned = new List<string>();
            Achievements = new List<AchievementRecord>();
        }

        public override AdventureAttribute ModifyAttribute(string key, float amount)
        {
            var attribute = base.ModifyAttribute(key, amount);
            // Dispatch follows the base change, so listeners get the updated attribute along with
            // the amount passed in.
            UserSignals.AttributeUpdated.Dispatch(this, attribute, amount);
            return attribute;
        }

        public override AdventureAttribute SetAttribute(string key, bool newValue)
        {
            // The old value is read before the base call so the signal carries the change; for
            // example, a value going from 0 to 1 dispatches 1.
            var existingValue = GetAttributeValueOrZero(key);
            var attribute = base.SetAttribute(key, newValue);
            UserSignals.AttributeUpdated.Dispatch(this, attribute, attribute.Value - existingValue);
            return attribute;
        }
    }
}
