/*
 * Base for round processors: holds the Priority by which CombatSystem orders them, while
 * subclasses implement Process.
 */
using NortaTec.Adventures.Systems.Combat.Interfaces;

namespace NortaTec.Adventures.Systems.Combat.RoundProcessors
{
    public abstract class AbstractRoundProcessor : ICombatRoundProcessor
    {
        public int Priority { get; set; }

        public abstract void Process(CombatContext context);
    }
}
