/*
 * Header naming the application version, the adventure and the character of a log.
 */
namespace NortaTec.Adventures.Data.AdventureLogs.Interfaces {
	public interface IAdventureLogHeader {
		string ApplicationVersion { get; set; }
		string AdventureId { get; set; }
		string CharacterId { get; set; }
	}
}
