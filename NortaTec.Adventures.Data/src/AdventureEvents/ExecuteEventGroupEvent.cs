/*
 * Event naming a Target and an EventGroupId, followed by NextEventId. ExecutionStarted is
 * unserialized runtime state: Clone does not copy it, so a clone starts at false, and Reset sets
 * it back to false.
 */
using System.Runtime.Serialization;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class ExecuteEventGroupEvent : AdventureEvent, INextEventId
    {
        public string Target { get; set; }
        public string EventGroupId { get; set; }

        public int NextEventId { get; set; }

        [IgnoreDataMember]
        public bool ExecutionStarted { get; set; }

        public ExecuteEventGroupEvent()
        {
            // Defaults are int.MaxValue for NextEventId and an empty string, not null, for
            // EventGroupId.
            NextEventId = int.MaxValue;
            EventGroupId = string.Empty;
        }

        public override AdventureEvent Clone()
        {
            var result = new ExecuteEventGroupEvent()
            {
                Target = Target,
                EventGroupId = EventGroupId,
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
            ExecutionStarted = false;
        }
    }
}
