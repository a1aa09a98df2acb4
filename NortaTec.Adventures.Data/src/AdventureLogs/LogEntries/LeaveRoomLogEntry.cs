/*
 * Log entry for leaving a room, stamped with local time via DateTime.Now and holding a RoomLog
 * built from the room at construction; LogEntryId stays 0.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureLogs.LogEntries
{
    public class LeaveRoomLogEntry : IAdventureLogEntry
    {
        public int LogEntryId { get; set; }
        public DateTime TimeStamp { get; set; }
        public RoomLog Room { get; set; }

		public LeaveRoomLogEntry(){}
        public LeaveRoomLogEntry(Room room)
        {
            TimeStamp = DateTime.Now;
            Room = new RoomLog(room);
        }
    }
}
