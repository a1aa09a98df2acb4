/*
 * Declares the entry point that runs a combat from a CombatContext.
 */
namespace NortaTec.Adventures.Systems.Combat.Interfaces
{
    public interface ICombatSystem
    {
        void ProcessCombat(CombatContext context);
    }
}
