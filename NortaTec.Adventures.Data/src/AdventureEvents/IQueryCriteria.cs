/*
 * A criterion tests a float and names the next event; events that hold a list of criteria expose
 * it.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents {
	public interface IQueryCriteria {
		int NextEventId { get; }

		bool MeetsCriteria(float value);
	}

	public interface IQueryCriteriaAdventureEvent {
		System.Collections.Generic.List<IQueryCriteria> Criteria { get; set; }
	}
}
