/*
 * Actions and quantity modes used when removing items from a target.
 */
namespace NortaTec.Adventures.Data.AdventureEvents {
	public enum UnAcquireAction {
		Drop,
		Destroy
	}

	public enum UnAcquireMode {
		Set,
		All,
		UpTo
	}
}
