/*
 * Result for QueryEvent whose event-based constructor accepts any AdventureEvent and sets nothing
 * beyond the base.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class QueryEventResult : AdventureEventResult<QueryEvent>
    {
        public QueryEventResult()
        {
            
        }

        public QueryEventResult(AdventureEvent adventureEvent) : base(adventureEvent)
        {
        }
    }
}
