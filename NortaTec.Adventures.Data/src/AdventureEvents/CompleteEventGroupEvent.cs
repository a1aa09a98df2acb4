/*
 * Marker event with no data of its own; Clone builds an empty instance and passes it to the
 * inherited CloneTo, and Reset clears nothing.
 */
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CompleteEventGroupEvent : AdventureEvent
    {
        public override AdventureEvent Clone()
        {
            var result = new CompleteEventGroupEvent();
            CloneTo(result);

            return result;
        }

        public override void Reset()
        {

        }
    }
}
