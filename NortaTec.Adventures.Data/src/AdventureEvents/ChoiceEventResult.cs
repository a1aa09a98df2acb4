/*
 * Result for ChoiceEvent; the event-based constructor copies NextEventId from the event, while the
 * parameterless one leaves it unset.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ChoiceEventResult : AdventureEventResult<ChoiceEvent>
    {
        public ChoiceEventResult()
        { }

        public ChoiceEventResult(ChoiceEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
