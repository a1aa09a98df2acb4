/*
 * Log entry naming the event that ran and the next event and room.
 */
namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventureEventResult : IAdventureLogEntry {
		int EventId { get; set; }
		int NextEventId { get; set; }
		string NextRoomId { get; set; }
	}
}
