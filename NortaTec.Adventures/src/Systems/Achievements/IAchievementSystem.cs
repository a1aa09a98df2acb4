/*
 * Declares achievement tracking for the current user: unlocking an achievement for a character,
 * checking an unlock and listing unlocked records. Initialize returns an IAchievementSystem so
 * setup can be chained.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Achievements
{
    public interface IAchievementSystem
    {
        IAchievementSystem Initialize();
        List<AchievementRecord> UserUnlockedAchievements();
        void UnlockAchievement(Achievement achievement, Character character);
        bool UserHasUnlockedAchievement(Achievement achievement);
    }
}
