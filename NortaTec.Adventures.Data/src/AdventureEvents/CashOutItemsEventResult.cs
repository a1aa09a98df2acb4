/*
 * Result for CashOutItemsEvent carrying the event's OnlyTreasure flag next to NextEventId; the
 * event-based constructor copies both, and the parameterless one leaves them unset.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CashOutItemsEventResult : AdventureEventResult<CashOutItemsEvent>
    {
        public bool OnlyTreasure { get; set; }

        public CashOutItemsEventResult()
        {}

        public CashOutItemsEventResult(CashOutItemsEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
            OnlyTreasure = adventureEvent.OnlyTreasure;
        }
    }
}
