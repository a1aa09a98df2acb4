/*
 * Result for CompleteEventGroupEvent; the event-based constructor sets NextEventId to int.MinValue
 * rather than reading an id from the event, which holds none.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CompleteEventGroupEventResult : AdventureEventResult<CompleteEventGroupEvent>
    {
        public CompleteEventGroupEventResult()
        {}

        public CompleteEventGroupEventResult(CompleteEventGroupEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = int.MinValue;
        }
    }
}
