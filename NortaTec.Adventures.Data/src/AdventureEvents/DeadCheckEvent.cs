/*
 * Describes a check on a Target string with two follow-up ids, one for the alive case and one for
 * the dead case. Clone copies all three into a new instance before calling the inherited CloneTo.
 */
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DeadCheckEvent : AdventureEvent
    {
        public string Target { get; set; }
        public int AliveEventId { get; set; }
        public int DeadEventId { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new DeadCheckEvent()
            {
                Target = Target,
                AliveEventId = AliveEventId,
                DeadEventId = DeadEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {

        }
    }
}
