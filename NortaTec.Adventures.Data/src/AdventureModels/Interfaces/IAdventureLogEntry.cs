/*
 * Anything that can be recorded in an adventure log: an id and a timestamp.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventureLogEntry {
		int LogEntryId { get; set; }
		DateTime TimeStamp { get; set; }
	}
}
