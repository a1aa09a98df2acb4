/*
 * Result for an AquireItemEvent; the event-based constructor takes NextEventId from the event so
 * flow continues at the configured follower.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AquireItemEventResult : AdventureEventResult<AquireItemEvent>
    {
        public AquireItemEventResult()
        {}

        public AquireItemEventResult(AquireItemEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }

}
