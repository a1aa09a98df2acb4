/*
 * Describes a cash-out step with an OnlyTreasure flag and the id of the following event. Clone
 * copies both into a new instance before calling the inherited CloneTo, and Reset has nothing to
 * clear.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CashOutItemsEvent : AdventureEvent
    {
        public bool OnlyTreasure { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new CashOutItemsEvent
            {
                OnlyTreasure = OnlyTreasure,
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
