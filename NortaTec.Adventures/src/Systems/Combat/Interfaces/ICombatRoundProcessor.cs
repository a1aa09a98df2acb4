/*
 * One stage of a combat round, run against a shared CombatContext and carrying a settable
 * Priority.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Combat.Interfaces
{
    public interface ICombatRoundProcessor
    {
        int Priority { get; set; }
        void Process(CombatContext context);
    }
}
