/*
 * Gets or adds cached asset groups by key and ipId, by IpConfiguration or by Adventure, gets or
 * adds per-ipId asset indexes, and stores updated groups.
 */
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces {
	public interface IAssetCache {
		IAssetCache Intialize();
		CacheAssetGroup GetOrAddAssetGroup(string key, string ipId);
		CacheAssetGroup GetOrAddAssetGroup(IpConfiguration ipConfiguration);
		CacheAssetGroup GetOrAddAssetGroup(Adventure adventure);
		IpAssetIndex GetOrAddIpIndex(string ipId);
		void UpdateAssets(CacheAssetGroup result);
	}
}
