/*
 * Base for typed event outcomes that also serve as log entries. The event constructor copies the
 * event id, stamps local time, sets NextEventId to Int32.MaxValue and clears NextRoomId.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public abstract class AdventureEventResult<T> : IAdventureEventResult, IAdventureLogEntry
	{
		public int LogEntryId { get; set; }
		public DateTime TimeStamp { get; set; }
		public int EventId { get; set; }
		public int NextEventId { get; set; }
		public string NextRoomId { get; set; }
		public bool InputRequired { get; set; }

		protected AdventureEventResult() {}

		protected AdventureEventResult(AdventureEvent adventureEvent)
		{
			EventId = adventureEvent.Id;
			// Input counts as required when the event asks for it or when its
			// SkipNextInputRequired flag is set.
			InputRequired = adventureEvent.InputRequired || adventureEvent.SkipNextInputRequired;
			TimeStamp = DateTime.Now;
			NextEventId = Int32.MaxValue;
			NextRoomId = "";
		}
	}
}
