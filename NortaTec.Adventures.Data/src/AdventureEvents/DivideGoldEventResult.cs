/*
 * Result for DivideGoldEvent that carries its own copy of the event's amount settings. The
 * event-based constructor copies NextEventId, Amount and the three amount strings, and the
 * parameterless one leaves them at defaults.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DivideGoldEventResult : AdventureEventResult<DivideGoldEvent>
    {
        public float Amount { get; set; }
        public string AmountTarget { get; set; }
        public string AmountTargetId { get; set; }
        public string AmountAttribute { get; set; }

        public DivideGoldEventResult()
        {}

        public DivideGoldEventResult(DivideGoldEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
            Amount = adventureEvent.Amount;
            AmountTarget = adventureEvent.AmountTarget;
            AmountTargetId = adventureEvent.AmountTargetId;
            AmountAttribute = adventureEvent.AmountAttribute;
        }
    }
}
