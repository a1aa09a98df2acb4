/*
 * Static combat signals, each carrying a CombatContext; BeginCombat also passes an ICombatSystem.
 * The signals themselves impose no dispatch order.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Signals
{
    public static class CombatSignals
    {
        public static Signal<CombatContext, ICombatSystem> BeginCombat = new Signal<CombatContext, ICombatSystem>();
        public static Signal<CombatContext> CombatUpdated = new Signal<CombatContext>();
        public static Signal<CombatContext> CombatComplete = new Signal<CombatContext>();

    }
}
