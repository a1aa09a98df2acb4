/*
 * Advances a combat by one state on each ProcessCombat call. The order is NotStarted,
 * InitializeRound, EnemyAttack, PlayerAttack, CompleteRound, then either another round or
 * Completed. The attack states read the current round's roll results, so these must be set on the
 * RoundContext before those calls. Damage is decided and applied by the round processors. At the
 * end, the success of the current CombatEvent is written and control returns to the adventure
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Adventures.Systems.Combat.RoundProcessors;

namespace NortaTec.Adventures.Systems.Combat
{
    /// <summary>
    /// Moves a combat one step further on each call: begin, initialize round, enemy attack,
    /// player attack, completed round (round processors), and completed
    /// </summary>
    public class CombatSystem : ICombatSystem
    {
        /// <summary>
        /// Sorted by ascending Priority, so damage is assigned (0) before it is applied (1).
        /// </summary>
        private readonly List<ICombatRoundProcessor> m_roundProcessors;

        public CombatSystem()
        {
            m_roundProcessors = new List<ICombatRoundProcessor>
            {
                new AssignDamageRoundProcessor { Priority = 0 },
                new ApplyDamageRoundProcessor { Priority = 1 },
            }.OrderBy(t => t.Priority).ToList();
        }

        public void ProcessCombat(CombatContext context)
        {
            switch (context.CurrentState)
            {
                // Returns early, so only BeginCombat is dispatched for this call and CombatUpdated
                // is not.
                case CombatState.NotStarted:
                    context.CurrentState = CombatState.InitializeRound;
                    CombatSignals.BeginCombat.Dispatch(context, this);
                    return;

                case CombatState.InitializeRound:
                    // The round is added first, so CurrentRoundId equals its count: the first
                    // round has id 1, and its modifiers are keyed by 1.
                    context.Rounds.Add(new RoundContext());
                    ApplyRoundModifiers(context);
                    context.CurrentState = CombatState.EnemyAttack;
                    break;

                case CombatState.EnemyAttack:
                    // The roll total plus the summed ADDS of living monsters, truncated to int;
                    // for example a roll of 14 with monster ADDS of 3 and 2.5 gives 14 + 5 = 19.
                    context.CurrentRound.EnemyAttack = context.CurrentRound.EnemyRollResults.TotalCount
                        + (int)context.Monsters.Where(t => !t.DeadCheck().IsDead).Sum(t => t.GetAttributeValueOrZero("ADDS"));
                    context.CurrentState = CombatState.PlayerAttack;
                    break;

                case CombatState.PlayerAttack:
                    // Only the first player's ADDS counts.
                    context.CurrentRound.PlayerAttack = context.CurrentRound.PlayerRollResults.TotalCount
                        + (int)context.Players[0].GetAttributeValueOrZero("ADDS");
                    context.CurrentState = CombatState.CompleteRound;
                    break;

                case CombatState.CompleteRound:
                    foreach (var roundProcessor in m_roundProcessors)
                        roundProcessor.Process(context);

                    // Combat ends when every monster is dead or no player is alive; otherwise a
                    // new round begins.
                    var combatOver = context.Monsters.All(t => t.DeadCheck().IsDead) || !context.PlayersSurvived;
                    context.CurrentState = combatOver ? CombatState.Completed : CombatState.InitializeRound;
                    break;

                // Assumes the current event is a CombatEvent; this returns before CombatUpdated
                // because control passes back to the adventure context.
                case CombatState.Completed:
                    ((CombatEvent)context.AdventureContext.CurrentEvent).Success = context.PlayersSurvived;
                    CombatSignals.CombatComplete.Dispatch(context);
                    context.AdventureContext.ProcessCurrentEvent();
                    return;
            }

            CombatSignals.CombatUpdated.Dispatch(context);
        }

        /// <summary>
        /// A monster's modifiers for this round: attributes replace the value, modifiers change it
        /// </summary>
        private void ApplyRoundModifiers(CombatContext context)
        {
            foreach (var monster in context.Monsters)
            {
                RoundModifier roundModifier;
                // Monsters with no modifier for this round id are left unchanged.
                if (monster.RoundModifiers == null || !monster.RoundModifiers.TryGetValue(context.CurrentRoundId, out roundModifier))
                    continue;

                // Attributes overwrite values first, so the modifiers below apply to the
                // overwritten values.
                if (roundModifier.Attributes != null)
                    foreach (var attribute in roundModifier.Attributes)
                        monster.SetAttribute(attribute.Key, attribute.Value.Value);

                if (roundModifier.Modifiers != null)
                    foreach (var modifiers in roundModifier.Modifiers)
                        monster.SetAttribute(modifiers.Key, monster.GetAttributeOrAdd(modifiers.Key).ApplyModifiers(modifiers.Value));
            }
        }
    }
}
