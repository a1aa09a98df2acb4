/*
 * Declares starting or continuing an adventure for a character, and exposes the running
 * adventure's context.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.AdventureRunner.Interfaces
{
    public interface IAdventureRunnerSystem
    {
        IAdventureContext CurrentAdventure { get; }
        IAdventureRunnerSystem Initialize();
        /// <summary>
        /// A new adventure can be started from its id or from an Adventure object.
        /// </summary>
        void StartNewAdventure(string adventureId, Character character);
        void StartNewAdventure(Adventure adventure, Character character);
        void ContinueLastAdventure(Adventure adventure, Character character);
    }
}
