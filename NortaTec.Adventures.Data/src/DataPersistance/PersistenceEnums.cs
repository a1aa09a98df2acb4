/*
 * The security level for stored data, the kinds of cached asset, and status steps for a cached
 * asset group and for a single cached asset, listed from local checks through updates to verified.
 */
namespace NortaTec.Adventures.Data.DataPersistance {
	public enum DataSecurityType {
		None,
		Secure,
		SecureSplit
	}

	public enum AssetType {
		Image,
		SoundBank,
		DefaultCharacter,
		Adventure,
		MetaData,
		Skin
	}

	public enum CacheAssetGroupStatus {
		NoStatus,
		GettingLocalStatus,
		LocallyVerified,
		MissingLocalAssets,
		GettingStatus,
		UpdatesAvailable,
		Updating,
		Verified
	}

	public enum CacheAssetStatus {
		Instantiated,
		NoStatus,
		GettingLocalStatus,
		LocallyAvailable,
		MissingLocally,
		GettingUpdateStatus,
		UpdateAvailable,
		Updating,
		Verified,
		UpdateIgnored,
		Error
	}
}
