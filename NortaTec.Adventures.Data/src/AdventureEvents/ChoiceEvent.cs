/*
 * Input-requiring event whose only own data is the id of the event to follow. Clone copies that id
 * into a new ChoiceEvent and then calls the inherited CloneTo; Reset clears nothing.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ChoiceEvent : InputRequiredAdventureEvent
    {
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new ChoiceEvent
            {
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
