/*
 * Static signals linking achievement requests and unlock notifications: AchievementSystem listens
 * to the unlock request and dispatches Unlocked after recording a new achievement.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class AchievementSignals
    {
        public static Signal<string, Character> RequestAchievmentUnlock = new Signal<string, Character>();

        public static Signal<Achievement, AchievementRecord, IAdventureContext> Unlocked = new Signal<Achievement, AchievementRecord, IAdventureContext>();
    }
}
