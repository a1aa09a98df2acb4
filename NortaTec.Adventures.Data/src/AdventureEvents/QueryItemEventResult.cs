/*
 * Result for QueryItemEvent whose event-based constructor accepts any AdventureEvent and sets
 * nothing beyond the base.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryItemEventResult : AdventureEventResult<QueryItemEvent>
    {
        public QueryItemEventResult()
        {
            
        }

        public QueryItemEventResult(AdventureEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
