/*
 * Result for DiceRollEvent whose event-based constructor adds nothing to the base constructor and
 * leaves NextEventId untouched.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DiceRollResult : AdventureEventResult<DiceRollEvent>
    {
        public DiceRollResult()
        {}

        public DiceRollResult(DiceRollEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
