/*
 * Result for ExecuteEventGroupEvent whose constructors add nothing to the base, so NextEventId is
 * not copied from the event here.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ExecuteEventGroupResult : AdventureEventResult<ExecuteEventGroupEvent>
    {
        public ExecuteEventGroupResult()
        {}

        public ExecuteEventGroupResult(ExecuteEventGroupEvent adventureEvent) : base(adventureEvent)
        {}
    }
}
