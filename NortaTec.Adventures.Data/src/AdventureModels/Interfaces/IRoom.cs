/*
 * Adventure object with a string id and an event group.
 */
namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IRoom : IAdventureObject, IDisplayDetails {
		string Id { get; }
		IAdventureEventGroup EventGroup { get; set; }
	}
}
