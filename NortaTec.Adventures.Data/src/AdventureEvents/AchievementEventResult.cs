/*
 * Result for an AchievementEvent; the event-based constructor copies the event's NextEventId into
 * the result, while the parameterless one leaves it unset.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class AchievementEventResult : AdventureEventResult<AchievementEvent>
    {
        public AchievementEventResult()
        {}

        public AchievementEventResult(AchievementEvent adventureEvent) : base(adventureEvent)
        {
            NextEventId = adventureEvent.NextEventId;
        }
    }
}
