/*
 * Shared contract for anything that holds a settable next event id.
 */
namespace NortaTec.Adventures.Data.AdventureModels.Interfaces {
	public interface INextEventId {
		int NextEventId { get; set; }
	}
}
