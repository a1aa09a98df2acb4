/*
 * Tracks the current IP and looks up its cached assets. Initialize fetches the data persistence
 * system from Provider and must run before SetCurrentIp. SetCurrentIp records the id, copies the
 * persistence system's current IP configuration, gets or creates the IP's asset index in the asset
 * cache, and raises CurrentIpChanged. Every asset lookup delegates to that index, so SetCurrentIp
 * must run before any lookup.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.Templatization
{
    public class TemplatizationManager : ITemplatizationManager
    {
		private IDataPersistanceSystem m_dataPersistance;

        private IpAssetIndex m_ipAssetIndex;

        public string CurrentIpId { get; private set; }
        public IpConfiguration CurrentIpConfiguration { get; private set; }
		public IpAssetIndex AssetIndex { get { return m_ipAssetIndex; } }

        public event Action<TemplatizationManager> CurrentIpChanged;

        public ITemplatizationManager Initialize()
        {
            m_dataPersistance = Provider.Get<IDataPersistanceSystem>();
            return this;
        }

        public void SetCurrentIp(string ipId)
        {
            CurrentIpId = ipId;
            // The configuration comes from whatever persistence currently holds, not from ipId.
            CurrentIpConfiguration = m_dataPersistance.CurrentIpConfiguration;
			m_ipAssetIndex = Provider.Get<IAssetCache>().GetOrAddIpIndex(ipId);

			// The event fires only after the id, configuration and index have all been updated.
			if (CurrentIpChanged != null)
			{
				CurrentIpChanged(this);
			}
        }

		public bool TryGetAsset(string name, out CachedAssetInfo asset)
		{
			return m_ipAssetIndex.TryGetAsset(name, out asset);
		}

		public CachedAssetInfo GetOrAddAsset(string name, AssetType assetType)
		{
			return m_ipAssetIndex.GetOrAddAsset(name, assetType);
		}

        public string GetLocalAssetPath(string name)
        {
            CachedAssetInfo asset;
            if (!m_ipAssetIndex.TryGetAsset(name, out asset))
            {
                // An unknown asset name gives an empty string rather than null.
                return string.Empty;
            }

            return asset.LocalPath;
        }
    }
}
