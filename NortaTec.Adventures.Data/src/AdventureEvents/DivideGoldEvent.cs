/*
 * Describes a gold-division step whose amount is given as a float plus target, target id and
 * attribute strings, followed by NextEventId. Clone copies all five values into a new instance and
 * calls the inherited CloneTo; Reset clears nothing, since the event keeps no runtime state.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DivideGoldEvent : AdventureEvent
    {
        public float Amount { get; set; }
        public string AmountTarget { get; set; }
        public string AmountTargetId { get; set; }
        public string AmountAttribute { get; set; }

        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new DivideGoldEvent
            {
                Amount = Amount,
                AmountTarget = AmountTarget,
                AmountTargetId = AmountTargetId,
                AmountAttribute = AmountAttribute,
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {

        }
    }
}
