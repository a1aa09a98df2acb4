/*
 * Minimal contract for an event: a settable integer id.
 */
using NortaTec.Adventures.Data.AdventureUtils;

namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface IAdventureEvent {
		int Id { get; set; }
	}
}
