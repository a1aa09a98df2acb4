/*
 * Event holding a list of event ids. Clone assigns the same list reference, so the clone and the
 * source share one list, and adding or removing ids through either changes both.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class RandomChoiceEvent : AdventureEvent
    {
        public List<int> EventIds { get; set; }
        public override AdventureEvent Clone()
        {
            var result = new RandomChoiceEvent()
            {
                EventIds = EventIds
            };
            CloneTo(result);

            return result;
        }

        public override void Reset()
        {

        }
    }
}
