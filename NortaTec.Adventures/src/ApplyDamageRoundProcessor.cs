/*
 * Subtracts the damage assigned in the current combat round from each target's CON, or MR when the
 * target has no CON, and records whether each target died. Enemy assignments come from the round's
 * AssignedDamage dictionary values; the single player assignment is handled afterwards and always
 * reduces CON.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.RoundProcessors;

public class ApplyDamageRoundProcessor : AbstractRoundProcessor
{
	public override void Process(CombatContext context)
	{
        foreach (var assignedDamage in context.CurrentRound.AssignedDamage.Values)
        {
            //For now use CON for monsters with both CON and MR 
            AdventureObject target = assignedDamage.Target;
            // A target with only MR that takes 3 Physical and 2 Spite damage loses 5 MR.
            var attributeName = target.HasAttribute("CON") ? "CON" : "MR";

            //Combine Physical and Spite damage
            int totalDamage = assignedDamage.GetDamageOfType(DamageTypes.Physical) +
                                assignedDamage.GetDamageOfType(DamageTypes.Spite);

            // A total of zero or less skips both the attribute change and the dead check, so
            // IsDead keeps its previous value.
            if(totalDamage > 0)
            {
                target.ModifyAttribute(attributeName, -totalDamage);
                assignedDamage.IsDead = target.DeadCheck().IsDead;
            }

            // This runs whether or not any damage was applied.
            assignedDamage.CalculateTotalDamage();
        }

        #region apply dmg to players
            AdventureObject player = context.CurrentRound.PlayerAssignedDamage.Target;
            // The player block is skipped when the round has no player target.
            if (player != null)
            {
                DamageAssignment assignedDamage = context.CurrentRound.PlayerAssignedDamage;

                //Combine Physical and Spite damage
                int totalDamage = assignedDamage.GetDamageOfType(DamageTypes.Physical) +
                                    assignedDamage.GetDamageOfType(DamageTypes.Spite);

                if(totalDamage > 0)
                {
                    player.ModifyAttribute("CON", -totalDamage);
                    assignedDamage.IsDead = player.DeadCheck().IsDead;
                }

                assignedDamage.CalculateTotalDamage();
            }
        #endregion
	}
}
