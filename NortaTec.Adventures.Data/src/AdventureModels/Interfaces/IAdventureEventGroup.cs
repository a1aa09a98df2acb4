/*
 * Events looked up by id, with a current event, a completion flag and the next free id. The group
 * supports adding and removing events, marking a first event, recording results and cloning.
 */
namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventureEventGroup {
		AdventureEvent CurrentAdventureEvent { get; set; }
		bool IsComplete { get; set; }
		int NumberOfEvents { get; }
		int NextAvailableEventId { get; }

		AdventureEvent GetEvent(int id);
		bool AddEvent(AdventureEvent addedEvent);
		void AddResult(IAdventureEventResult result);
		AdventureEventGroup Clone();
		void RemoveAllEvents();
		void RemoveEvent(AdventureEvent removedEvent);
		void SetAsFirstEvent(AdventureEvent nextActionAdventureEvent);
	}
}
