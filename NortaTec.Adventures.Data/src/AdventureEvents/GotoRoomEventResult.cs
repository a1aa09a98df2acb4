/*
 * Result for GotoRoomEvent that routes by room rather than by event: the constructor sets
 * NextRoomId to the event's RoomId.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GotoRoomEventResult : AdventureEventResult<GotoRoomEvent>
    {
        public GotoRoomEventResult()
        { }

        public GotoRoomEventResult(GotoRoomEvent adventureEvent) : base(adventureEvent)
        {
            NextRoomId = adventureEvent.RoomId;
        }
    }
}
