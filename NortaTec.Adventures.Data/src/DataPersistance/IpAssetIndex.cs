using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Data.DataPersistance
{
	/// <summary>
	/// The cached assets of one IP by name; verifies and updates them through the ICacheManager.
	/// </summary>
	public class IpAssetIndex
	{
		readonly Dictionary<string, CachedAssetInfo> m_assets = new Dictionary<string, CachedAssetInfo>();

		public string IpId { get; private set; }

		public IpAssetIndex(string ipId)
		{
			IpId = ipId;
		}

		public CachedAssetInfo GetOrAddAsset(string name, AssetType assetType)
		{
			CachedAssetInfo asset;
			if (!m_assets.TryGetValue(name, out asset))
			{
				asset = new CachedAssetInfo { Name = name, AssetType = assetType };
				m_assets.Add(name, asset);
			}

			return asset;
		}

		public bool TryGetAsset(string name, out CachedAssetInfo asset)
		{
			return m_assets.TryGetValue(name, out asset);
		}

		public void LocallyVerifyAsset(string name, AssetType assetType, Action<CachedAssetInfo> callback)
		{
			LocallyVerifyAsset(GetOrAddAsset(name, assetType), callback);
		}

		/// <summary>
		/// Checks the disk unless the asset's status is already known.
		/// </summary>
		public void LocallyVerifyAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
		{
			if (asset.Status != CacheAssetStatus.Instantiated && asset.Status != CacheAssetStatus.NoStatus)
			{
				callback.TryExecute(asset);
				return;
			}

			ForceLocallyVerifyAsset(asset, callback);
		}

		public void ForceLocallyVerifyAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
		{
			Provider.Get<ICacheManager>().LocallyVerifyAsset(IpId, asset, callback);
		}

		public void VerifyAsset(string name, AssetType assetType, Action<CachedAssetInfo> callback)
		{
			VerifyAsset(GetOrAddAsset(name, assetType), callback);
		}

		/// <summary>
		/// Checks the asset locally and remotely and downloads it when the remote copy is newer.
		/// </summary>
		public void VerifyAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
		{
			Provider.Get<ICacheManager>().UpdateAssetStatus(IpId, asset, a =>
			{
				if (a.Status == CacheAssetStatus.UpdateAvailable)
				{
					UpdateAsset(a, callback);
				}
				else
				{
					callback.TryExecute(a);
				}
			});
		}

		public void UpdateAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
		{
			Provider.Get<ICacheManager>().UpdateAsset(IpId, asset, callback);
		}
	}
}
