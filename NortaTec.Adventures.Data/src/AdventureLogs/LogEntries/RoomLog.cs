/*
 * Room snapshot for logs, recording the room's Id and the id of its event group's current event at
 * construction time.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class RoomLog : AdventureObjectLog
    {
        public string RoomId { get; set; }

        public int CurrentEventId { get; set; }
        public RoomLog()
        {}
        public RoomLog(Room room) : base(room)
        {
            RoomId = room.Id;
            // Requires room.EventGroup and its CurrentAdventureEvent to be non-null, or this
            // throws NullReferenceException.
            CurrentEventId = room.EventGroup.CurrentAdventureEvent.Id;
        }
    }
}
