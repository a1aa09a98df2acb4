/*
 * Resolves cache paths by ipId and asset type, and checks, locally verifies or updates a single
 * cached asset, reporting back through a callback.
 */
using System;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces {
	public interface ICacheManager {
		ICacheManager Initialize();
		string GetIpDataCachePath(string ipId, AssetType assetType);
		void UpdateAssetStatus(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback);
		void UpdateAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback);
		void LocallyVerifyAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback);
	}
}
