/*
 * Manages the current IP's configuration and asset index. TryGetAsset reports through its bool
 * whether a cached asset was found, GetOrAddAsset also takes an asset type, and CurrentIpChanged
 * passes the concrete manager.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;

namespace NortaTec.Adventures.Systems.Templatization.Interfaces
{
    public interface ITemplatizationManager
    {
        string CurrentIpId { get; }

        IpConfiguration CurrentIpConfiguration { get; }

        IpAssetIndex AssetIndex { get; }

        event Action<TemplatizationManager> CurrentIpChanged;

        ITemplatizationManager Initialize();
        bool TryGetAsset(string name, out CachedAssetInfo asset);
        CachedAssetInfo GetOrAddAsset(string name, AssetType assetType);
        string GetLocalAssetPath(string name);
        void SetCurrentIp(string ipId);
    }
}
