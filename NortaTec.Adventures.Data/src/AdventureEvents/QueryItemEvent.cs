/*
 * Describes an item query on a Target by ItemName and ItemAttribute, with separate success and
 * failure event ids. Clone copies all five values into a new instance before calling the inherited
 * CloneTo, and Reset clears nothing since no runtime state is kept.
 */
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryItemEvent : AdventureEvent
    {
        public string Target { get; set; }
        public string ItemName { get; set; }
        public string ItemAttribute { get; set; }

        public int SuccessEventId { get; set; }
        public int FailEventId { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new QueryItemEvent()
            {
                Target = Target,
                ItemName = ItemName,
                ItemAttribute = ItemAttribute,
                SuccessEventId = SuccessEventId,
                FailEventId = FailEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            
        }
    }
}
