/*
 * Kinds of cloud data, and whether a path points at blob or table storage.
 */
namespace NortaTec.Adventures.Data.CloudDataManagement.Utils {
	public enum CloudDataType {
		SharedAdventure,
		Image,
		Item,
		Monster
	}

	public enum CloudDataPathType {
		Blob,
		Table
	}
}
