/*
 * Works out one round's damage from the attack totals and the dice, recording it in the round's
 * DamageAssignment entries without applying it.
 */
using System;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    /// <summary>
    /// Compares the attack totals: the loser takes the difference as hits, less what armour (HITS) absorbs,
    /// the monsters in turn, spilling to the next when one dies. Every 6 rolled is a point of spite
    /// that reaches the other side whatever the result.
    /// </summary>
    public class AssignDamageRoundProcessor : AbstractRoundProcessor
    {
        public override void Process(CombatContext context)
        {
            var round = context.CurrentRound;
            var player = context.Players[0];
            // Taken before any damage is recorded; damage is only assigned here and not applied,
            // so a monster's status does not change during this step.
            var livingMonsters = context.Monsters.Where(t => !t.DeadCheck().IsDead).ToList();
            var hits = Math.Abs(round.PlayerAttack - round.EnemyAttack);

            if (round.PlayerAttack > round.EnemyAttack)
            {
                round.Result = RoundResult.PlayersWin;
                round.EnemyDamage = hits;

                foreach (var monster in livingMonsters)
                {
                    if (hits <= 0)
                        break;

                    // For example, 10 hits against a monster with HITS 3 and CON 4 gives 3
                    // absorbed and 4 physical, and the remaining 3 spill to the next monster.
                    var absorbed = Math.Min(hits, (int)monster.GetAttributeValueOrZero("HITS"));
                    // Life comes from CON when the monster has it, otherwise from MR, and it caps
                    // the physical damage one monster takes.
                    var life = (int)monster.GetAttributeValueOrZero(monster.HasAttribute("CON") ? "CON" : "MR");
                    var physical = Math.Min(hits - absorbed, life);
                    var assignment = GetAssignment(round, monster);
                    assignment.ApplyDamage(DamageTypes.Armor, absorbed);
                    assignment.ApplyDamage(DamageTypes.Physical, physical);
                    hits -= absorbed + physical;
                }
            }
            else if (round.PlayerAttack < round.EnemyAttack)
            {
                round.Result = RoundResult.PlayerLost;

                // Unlike monsters, the player takes all hits past armour, with no cap by life.
                var absorbed = Math.Min(hits, (int)player.GetAttributeValueOrZero("HITS"));
                round.PlayerAssignedDamage.Target = player;
                round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Armor, absorbed);
                round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Physical, hits - absorbed);
            }
            else
            {
                // A tie deals no hits, but spite below still applies.
                round.Result = RoundResult.Tied;
            }

            // Spite is counted whatever the round result, so even a winning side takes its
            // opponent's sixes.
            var enemySpite = CountSpite(round.EnemyRollResults);
            if (enemySpite > 0)
            {
                round.PlayerAssignedDamage.Target = player;
                round.PlayerAssignedDamage.ApplyDamage(DamageTypes.Spite, enemySpite);
            }

            var playerSpite = CountSpite(round.PlayerRollResults);
            if (playerSpite > 0 && livingMonsters.Any())
            {
                // Player spite always goes to the first living monster.
                GetAssignment(round, livingMonsters[0]).ApplyDamage(DamageTypes.Spite, playerSpite);
            }
        }

        /// <summary>
        /// Keeps one entry per monster per round, keyed by InstanceId, so hits and spite add up in
        /// the same assignment.
        /// </summary>
        private static DamageAssignment GetAssignment(RoundContext round, Monster monster)
        {
            DamageAssignment assignment;
            if (!round.AssignedDamage.TryGetValue(monster.InstanceId, out assignment))
            {
                assignment = new DamageAssignment { Target = monster };
                round.AssignedDamage.Add(monster.InstanceId, assignment);
            }

            return assignment;
        }

        private static int CountSpite(RollResults rollResults)
        {
            // Counts dice that show 6; missing results count as 0.
            return rollResults == null || rollResults.DieResults == null ? 0 : rollResults.DieResults.Count(t => t == 6);
        }
    }
}
