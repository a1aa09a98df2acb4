/*
 * Result for DisplayGroupEvent; both constructors add nothing to the base, so no next event or
 * room is set here.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class DisplayGroupEventResult : AdventureEventResult<DisplayGroupEvent>
    {
        public DisplayGroupEventResult()
        {}

        public DisplayGroupEventResult(DisplayGroupEvent adventureEvent) : base(adventureEvent)
        {}
    }
}
