/*
 * Input-requiring event listing display ids and holding an unserialized EventToExecute reference.
 * Clone gives the copy its own list of the ids but leaves EventToExecute null, and Reset clears
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DisplayGroupEvent : InputRequiredAdventureEvent
    {
        public List<int> DisplayIds { get; set; }

        [IgnoreDataMember]
        public AdventureEvent EventToExecute { get; set; }

        public override AdventureEvent Clone()
        {
            // DisplayIds must be non-null here, since ToList throws ArgumentNullException on null.
            var result = new DisplayGroupEvent()
            {
                DisplayIds = DisplayIds.ToList()
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            EventToExecute = null;
        }
    }
}
