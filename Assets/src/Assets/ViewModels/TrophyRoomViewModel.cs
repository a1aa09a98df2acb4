/*
 * Supplies a trophy screen with a header, the current user and a list of unlocked achievements.
 * Both constructors capture the user and build the header. Achievements stays null until
 * NavigatedTo fills it: with every unlocked achievement when no adventure id is given, or only
 * with those whose GroupId matches the id.
 */
using NortaTec.Adventures.Data.AdventureModels;
using SimpleBind.EventBinding;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.ViewModels.Common;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;

namespace Assets.ViewModels
{
    public class TrophyRoomViewModel : INavigatable
    {
        private string m_adventureId;

        public TrophyRoomViewModel(string adventureId, string adventureTitle, INavigationContainer parent)
        {
            User = Provider.Get<IUserSystem>().CurrentUserProfile;

            Header = new CommonHeaderViewModel
            {
                Title = (string.IsNullOrEmpty(adventureTitle) ? "All" : adventureTitle) + " Trophies",
                BackCommand = new Command("Back to Adventure Details", () => parent.GoBack())
            };

            m_adventureId = adventureId;
            Parent = parent;
        }

        public TrophyRoomViewModel(string backLabel, Action backAction, string adventureId)
        {
            User = Provider.Get<IUserSystem>().CurrentUserProfile;

            // This constructor leaves Parent null; going back runs the supplied action instead.
            Header = new CommonHeaderViewModel { Title = "All Trophies", BackCommand = new Command(backLabel, backAction) };

            m_adventureId = adventureId;
        }

        public CommonHeaderViewModel Header { get; private set; }

        public List<AchievementRecord> Achievements { get; private set; }

        public UserProfile User { get; set; }

        public INavigationContainer Parent { get; private set; }


        public void NavigatedTo()
        {
            // Rebuilt on each visit, so achievements unlocked since the last visit appear.
            Achievements = string.IsNullOrEmpty(m_adventureId)
                ? Provider.Get<IAchievementSystem>().UserUnlockedAchievements().ToList()
                : Provider.Get<IAchievementSystem>().UserUnlockedAchievements().Where(t => t.GroupId == m_adventureId).ToList();
        }

        public void NavigatedAway()
        {
        }
    }
}
