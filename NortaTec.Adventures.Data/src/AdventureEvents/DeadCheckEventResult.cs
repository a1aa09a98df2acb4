/*
 * Result for DeadCheckEvent with IsAlive and DeadReason; neither constructor sets these or
 * NextEventId, so they stay at defaults until assigned.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DeadCheckEventResult : AdventureEventResult<DeadCheckEvent>
    {
        public bool IsAlive { get; set; }
        public string DeadReason { get; set; }

        public DeadCheckEventResult()
        {}

        public DeadCheckEventResult(DeadCheckEvent adventureEvent) : base(adventureEvent)
        {}
    }
}
