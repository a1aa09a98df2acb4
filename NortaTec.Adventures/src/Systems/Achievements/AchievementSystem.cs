/*
 * Tracks which achievements the current user has unlocked and unlocks new ones in response to
 * signals. Initialize fetches the persistence and user services, indexes the profile's stored
 * records by group, loads the global group and subscribes the handlers. Adventure start or resume
 * swaps in that adventure's group, and completion replaces it with an empty one. Each trigger
 * handler searches the adventure group, then the global group, and hands a match to
 * UnlockAchievement, which records, saves and announces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.Achievements
{
    public class AchievementSystem : IAchievementSystem
    {
        private UserProfile m_userProfile;
        private AchievementGroup m_globalAchievements;
        /// <summary>
        /// Achievements of the running adventure; an empty group with blank id and name when none
        /// is running, so lookups fall through to the global group.
        /// </summary>
        private AchievementGroup m_currentAdventureAchievements;
        /// <summary>
        /// Group id mapped to the set of unlocked keys, rebuilt from the profile's records and
        /// extended by UnlockAchievement; it must stay in step with the profile list.
        /// </summary>
        private Dictionary<string, HashSet<string>> m_userUnlockedAchievements;
        private IAdventureContext m_currentAdventureContext;
        private IDataPersistanceSystem m_dataPersistanceSystem;

        /// <summary>
        /// Must run before any handler fires, since the handlers use the fields set here, and the
        /// services must already be registered with Provider. Returns this for chaining.
        /// </summary>
        public IAchievementSystem Initialize()
        {
            m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
            m_userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            BuildUserUnlockedAchievements();
            
            // Constructing the group stamps every loaded achievement with group id "Global", the
            // id later used in the unlock index and in records.
            m_globalAchievements = new AchievementGroup("Global", "", m_dataPersistanceSystem.LoadGlobalAchievements());
            m_currentAdventureAchievements = new AchievementGroup("", "", new List<Achievement>());
            
            UserSignals.ProfileReset.AddListener(UserProfileResetHandler);
            UserSignals.AttributeUpdated.AddListener(UserProfileAttributeUpdatedHandler);
            AchievementSignals.RequestAchievmentUnlock.AddListener(RequestAchievementUnlockHandler);
            AdventureSignals.AdventureStarted.AddListener(AdventureStartedHandler);
            AdventureSignals.AdventureResumed.AddListener(AdventureStartedHandler);
            AdventureSignals.AdventureComplete.AddListener(AdventureCompletedHandler);
            CharacterSignals.AttributeUpdated.AddListener(CharacterAttributeUpdatedHandler);
            CharacterSignals.ItemsAquired.AddListener(CharacterItemsAquiredHandler);
            return this;
        }

        public List<AchievementRecord> UserUnlockedAchievements() => m_userProfile.Achievements;

        /// <summary>
        /// After a reset the profile object may differ, so it is fetched again and the index
        /// rebuilt from its records.
        /// </summary>
        private void UserProfileResetHandler()
        {
            m_userProfile = Provider.Get<IUserSystem>().CurrentUserProfile;
            BuildUserUnlockedAchievements();
        }

        private void RequestAchievementUnlockHandler(string key, Character character)
        {
            // The adventure group is searched first, so an adventure event achievement with the
            // same key shadows a global one; unknown keys are ignored.
            var achievement = m_currentAdventureAchievements.GetEventAchievement(key) ?? m_globalAchievements.GetEventAchievement(key);
            if(achievement != null)
                UnlockAchievement(achievement, character);
        }

        private void BuildUserUnlockedAchievements()
        {
            m_userUnlockedAchievements = new Dictionary<string, HashSet<string>>();
            var groupings = m_userProfile.Achievements.GroupBy(t => t.GroupId);
            foreach (var group in groupings)
                m_userUnlockedAchievements.Add(group.Key, new HashSet<string>(group.Select(t => t.Key)));
        }
        
        private void AdventureStartedHandler(IAdventureContext adventureContext)
        {
            m_currentAdventureContext = adventureContext;
            // Constructing the group rewrites each of the adventure's achievements to carry the
            // adventure id and name, which become the GroupId and GroupName stored in records.
            m_currentAdventureAchievements = new AchievementGroup(adventureContext.Adventure.Id, adventureContext.Adventure.Name, m_currentAdventureContext.Adventure.Achievements);
        }

        private void AdventureCompletedHandler(IAdventureContext adventureContext)
        {
            m_currentAdventureContext = null;
            m_currentAdventureAchievements = new AchievementGroup("", "", new List<Achievement>());
        }
        
        private void UserProfileAttributeUpdatedHandler(UserProfile userProfile, AdventureAttribute attribute, float amount)
        {
            var achievement = m_currentAdventureAchievements.GetAttributeAchievement(attribute.Key) ?? m_globalAchievements.GetAttributeAchievement(attribute.Key);
            // Unlocks only achievements targeting "User" (case-insensitive) once the attribute's
            // current Value reaches Amount; the amount argument is not used. Example: Amount 10
            // and Value 12 unlocks, Value 9 does not.
            if (achievement != null && achievement.Target.Equals("User", StringComparison.InvariantCultureIgnoreCase) && attribute.Value >= achievement.Amount)
            {
                var character = m_currentAdventureContext == null ? null : m_currentAdventureContext.Character;
                UnlockAchievement(achievement, character);
            }
            else
            {
                // Every update that does not unlock still saves the profile; the unlock path
                // relies on UnlockAchievement, which saves only when a new record is added.
                m_dataPersistanceSystem.Save(m_userProfile);
            }
        }
        
        private void CharacterAttributeUpdatedHandler(Character character, AdventureAttribute attribute, float amount)
        {
            var achievement = m_currentAdventureAchievements.GetAttributeAchievement(attribute.Key) ?? m_globalAchievements.GetAttributeAchievement(attribute.Key);
            // Same threshold rule as the user handler, but for achievements targeting "Player",
            // crediting the updated character.
            if (achievement != null && achievement.Target.Equals("Player", StringComparison.InvariantCultureIgnoreCase) && attribute.Value >= achievement.Amount)
                UnlockAchievement(achievement, character);
        }
        
        /// <summary>
        /// Each acquired item is tested separately, so one batch can unlock several achievements;
        /// an achievement matched twice is stopped by the already-unlocked check.
        /// </summary>
        private void CharacterItemsAquiredHandler(Character character, ICollection<AdventureObject> items)
        {
            foreach (var item in items)
            {
                var achievement = m_currentAdventureAchievements.GetItemAchievement(item) ?? m_globalAchievements.GetItemAchievement(item);
                if(achievement != null)
                    UnlockAchievement(achievement, character);
            }
        }
        
        /// <summary>
        /// A second call for an already unlocked group id and key returns without saving or
        /// dispatching. A null character is allowed and yields Guid.Empty and empty names.
        /// </summary>
        public void UnlockAchievement(Achievement achievement, Character character)
        {
            HashSet<string> groupUnlocks;
            if (m_userUnlockedAchievements.TryGetValue(achievement.GroupId, out groupUnlocks))
            {
                if (groupUnlocks.Contains(achievement.Key))
                    return;
            }
            else
            {
                groupUnlocks = new HashSet<string>();
                m_userUnlockedAchievements.Add(achievement.GroupId, groupUnlocks);
            }

            if (!UserHasUnlockedAchievement(achievement))
            {
                var name = string.IsNullOrEmpty(achievement.GroupName) && m_currentAdventureAchievements != null ? m_currentAdventureAchievements.GroupName : achievement.GroupName;
                // create achievement record and store to db
                var achievementRecord = new AchievementRecord
                {
                    GroupId = achievement.GroupId,
                    GroupName = name,
                    Key = achievement.Key,
                    Name = achievement.Name, 
                    Description = achievement.Description,
                    AchievedByGuid = GetCharacterGuid(character),
                    AchievedByName = character != null ? character.Name : string.Empty,
                    AchievedByRace = character != null ? character.Race.Name : string.Empty,
                    AchievedByType = character != null ? character.Type.Name : string.Empty,
                    AchievedByImagePath = character != null ? character.ImagePath : string.Empty,
                    AdventureImagePath = (m_currentAdventureContext != null && m_currentAdventureContext.Adventure != null) ? m_currentAdventureContext.Adventure.CoverImage : string.Empty,
                    AchievedOn = DateTime.Now
                    
                };
                
                // The record is saved before the index is updated and the signal dispatched, so
                // listeners of Unlocked see a persisted record.
                m_userProfile.Achievements.Add(achievementRecord);
                m_dataPersistanceSystem.Save(m_userProfile);
                groupUnlocks.Add(achievement.Key);
                AchievementSignals.Unlocked.Dispatch(achievement, achievementRecord, m_currentAdventureContext);
            }
        }

        /// <summary>
        /// Credits the base character's Guid when one exists, otherwise the character's own;
        /// Guid.Empty when there is no character.
        /// </summary>
        private Guid GetCharacterGuid(Character character)
        {
            if(character != null)
            {
                return character.BaseCharacter == null ? character.Guid : character.BaseCharacter.Guid;
            }

            return Guid.Empty;
        }

        public bool UserHasUnlockedAchievement(Achievement achievement)
        {
            HashSet<string> groupUnlocks;
            return (m_userUnlockedAchievements.TryGetValue(achievement.GroupId, out groupUnlocks) && groupUnlocks.Contains(achievement.Key));
        }
    }

    /// <summary>
    /// Indexes one set of achievements by kind: event achievements by Key, attribute achievements
    /// by the attribute they watch, item achievements by Key.
    /// </summary>
    public class AchievementGroup
    {
        private readonly Dictionary<string, EventAchievment> m_eventAchievments = new Dictionary<string, EventAchievment>();
        private readonly Dictionary<string, AttributeAchievement> m_attributeAchievements = new Dictionary<string, AttributeAchievement>();
        private readonly Dictionary<string, ItemAchievement> m_itemAchievements = new Dictionary<string, ItemAchievement>();

        public string GroupId { get; private set; }
        public string GroupName { get; private set; }

        /// <summary>
        /// Overwrites GroupId and GroupName on the passed achievements. A null list gives an empty
        /// group; a repeated key within one kind makes Dictionary.Add throw; any other achievement
        /// type is only logged and left out.
        /// </summary>
        public AchievementGroup(string groupId, string groupName, IList<Achievement> achievements)
        {
            GroupId = groupId;
            GroupName = groupName;
            if (achievements != null)
            {
                foreach (var achievement in achievements)
                {
                    achievement.GroupId = groupId;
                    achievement.GroupName = groupName;
                    var eventAchievment = achievement as EventAchievment;
                    if(eventAchievment != null)
                        m_eventAchievments.Add(eventAchievment.Key, eventAchievment);
                    else
                    {
                        var attrAchievement = achievement as AttributeAchievement;
                        if (attrAchievement != null)
                            m_attributeAchievements.Add(attrAchievement.Attribute, attrAchievement);
                        else
                        {
                            var itemAchievement = achievement as ItemAchievement;
                            if (itemAchievement != null)
                                m_itemAchievements.Add(itemAchievement.Key, itemAchievement);
                            else
                                Console.WriteLine("Invalid Achievement Type: " + achievement.GetType());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lookups return null for an unknown key, which lets callers chain the adventure group and
        /// the global group with ??.
        /// </summary>
        public EventAchievment GetEventAchievement(string key)
        {
            EventAchievment achievment;
            m_eventAchievments.TryGetValue(key, out achievment);
            return achievment;
        }

        public AttributeAchievement GetAttributeAchievement(string key)
        {
            AttributeAchievement achievment;
            m_attributeAchievements.TryGetValue(key, out achievment);
            return achievment;
        }

        public ItemAchievement GetItemAchievement(string key)
        {
            ItemAchievement achievment;
            m_itemAchievements.TryGetValue(key, out achievment);
            return achievment;
        }
        
        /// <summary>
        /// Returns the first item achievement, in dictionary enumeration order, whose criteria all
        /// match the item. All is true on an empty list, so an achievement without criteria matches
        /// every item.
        /// </summary>
        public ItemAchievement GetItemAchievement(AdventureObject item)
        {
            foreach (var kvp in m_itemAchievements)
            {
                if (kvp.Value.Criteria.All(t => t.MeetsCriteria(item)))
                    return kvp.Value;
            }

            return null;
        }
    }
}
