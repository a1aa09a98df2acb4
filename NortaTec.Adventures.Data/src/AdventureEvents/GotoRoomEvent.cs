/*
 * Input-requiring event naming the room to move to by RoomId; Clone copies the id into a new
 * instance before the inherited CloneTo, and Reset has nothing to clear.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GotoRoomEvent : InputRequiredAdventureEvent
    {
        public string RoomId { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new GotoRoomEvent()
            {
                RoomId = RoomId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {

        }
    }
}
