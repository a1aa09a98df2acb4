using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat
{
    /// <summary>
    /// One combat round: the rolls, the attack totals and the damage each side takes
    /// </summary>
    public class RoundContext
    {
        public RoundResult Result { get; set; }
        public RollResults EnemyRollResults { get; set; }
        public RollResults PlayerRollResults { get; set; }
        public int EnemyAttack { get; set; }
        public int PlayerAttack { get; set; }
        public int EnemyDamage { get; set; }

        /// <summary>
        /// Damage taken by the monsters, by the monster's InstanceId
        /// </summary>
        public Dictionary<long, DamageAssignment> AssignedDamage { get; private set; }
        public DamageAssignment PlayerAssignedDamage { get; set; }

        public RoundContext()
        {
            AssignedDamage = new Dictionary<long, DamageAssignment>();
            PlayerAssignedDamage = new DamageAssignment();
        }

        public int GetTotalDamageOfType(int damageType)
        {
            return AssignedDamage.Values.Sum(t => t.GetDamageOfType(damageType));
        }
    }
}
