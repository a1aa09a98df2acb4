using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;

namespace NortaTec.Adventures.Systems.Combat
{
    /// <summary>
    /// The state of one combat: who fights, the rounds so far and the step the combat system is at
    /// </summary>
    public class CombatContext
    {
        public IAdventureContext AdventureContext { get; set; }
        public List<Monster> Monsters { get; set; }
        public List<Character> Players { get; set; }
        public CombatState CurrentState { get; set; }
        public List<RoundContext> Rounds { get; private set; }

        public int CurrentRoundId
        {
            get { return Rounds.Count; }
        }

        public RoundContext CurrentRound
        {
            get { return Rounds.LastOrDefault(); }
        }

        public bool PlayersSurvived
        {
            get { return Players.Any(t => !t.DeadCheck().IsDead); }
        }

        public CombatContext()
        {
            Rounds = new List<RoundContext>();
        }
    }
}
