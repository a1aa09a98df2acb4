/*
 * Loads the content set's metadata and assets through a chain of asynchronous callbacks, ending
 * with the completion callback passed to LoadMetaData. It first checks IpConfiguration.lua:
 * locally when the metadata timestamp stored in PlayerPrefs matches the heartbeat, otherwise
 * against the server. It then loads that configuration and verifies the asset group it describes.
 * Failed local checks fall back to querying for updates, and available updates are downloaded
 * before IpAssetUpdateCompleteHandler loads core data, sound banks, hero portraits and default
 * characters, then stores both timestamps. The index, heartbeat data and callback fields are set
 * in LoadMetaData and read by later steps.
 */
using UnityEngine;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Core.Services;
using NortaTec.Adventures.Data;
using NortaTec.Core.Signals;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using System;
using NortaTec.Core.Extentions;

namespace Assets.ViewModels
{
    public class MetaDataLoader
    {
        public const string MetaDataDateKey = "MetaDataDate";
        public const string SoundBankDateKey = "SoundBankDate";

        private IpAssetIndex m_ipIndex;
        private IHeartBeatData m_heartBeatData;
        private Action<CacheAssetGroup> m_completedCallback;

        public string IpId { get; private set; }
        public bool LocalVerify { get; private set; }

        public void LoadMetaData(string ipId, Action<CacheAssetGroup> callback)
        {
            IpId = ipId;
            m_completedCallback = callback;
            m_heartBeatData = Provider.Get<IHeartBeatData>();

            m_ipIndex = Provider.Get<IAssetCache>().GetOrAddIpIndex(IpId);

            // LocalVerify is fixed for the whole run and decides, both here and in VerifyIpAssets,
            // whether the local check is tried before the server.
            LocalVerify = PlayerPrefs.GetString(MetaDataDateKey, string.Empty) == m_heartBeatData.MetaDataTimestamp.ToString();
            if (LocalVerify)
            {
                Debug.Log("Locally Verify IpConfiguration");
                m_ipIndex.LocallyVerifyAsset("IpConfiguration.lua", AssetType.MetaData, IpConfigurationLocallyVerified);
            }
            else
            {
                Debug.Log("Fully Verify IpConfiguration");
                m_ipIndex.VerifyAsset("IpConfiguration.lua", AssetType.MetaData, IpConfigurationVerified);
            }
            
        }

        private void IpConfigurationLocallyVerified(CachedAssetInfo cachedAsset)
        {
            if (cachedAsset.Status == CacheAssetStatus.Verified)
            {
                // A verified local copy continues on the same path as a server verify.
                IpConfigurationVerified(cachedAsset);
            }
            else
            {
                //if the local verify failed we want to redo the server verify process to ensure it is up-to-date
                m_ipIndex.VerifyAsset(cachedAsset, IpConfigurationVerified);
            }
        }

        private void IpConfigurationVerified(CachedAssetInfo cachedAsset)
        {
            IpConfiguration currentIp = Provider.Get<IDataPersistanceSystem>().LoadIpConfiguration(cachedAsset.LocalPath);
            Provider.Get<ITemplatizationManager>().SetCurrentIp(IpId);

            VerifyIpAssets(currentIp);
        }

        private void VerifyIpAssets(IpConfiguration currentIp)
        {
            var ipAssetGroup = Provider.Get<IAssetCache>().GetOrAddAssetGroup(currentIp);
            if (LocalVerify)
            {
                // The local pass checks cached files, and any failure is routed to QueryForUpdates
                // by the handler.
                ipAssetGroup.LocallyVerify(IpAssetsLocallyVerifyCompleteHandler);
            }
            else
            {
                QueryForUpdates(ipAssetGroup);
            }
           
        }

        private void IpAssetsLocallyVerifyCompleteHandler(CacheAssetGroup result)
        {
            Debug.Log("Ip Assets Locally Verified Result Complete: " + result);

            if (result.Status == CacheAssetGroupStatus.Verified)
            {
                LocallyVerifySoundBankAssets(result);
            }
            else
            {
                QueryForUpdates(result);
            }
        }

        private void LocallyVerifySoundBankAssets(CacheAssetGroup result)
        {
            // Compared separately from the metadata timestamp, so sound banks are rechecked even
            // when the rest of the metadata verified locally.
            if (PlayerPrefs.GetString(SoundBankDateKey, string.Empty) == m_heartBeatData.SoundBankTimestamp.ToString())
            {
                IpAssetUpdateCompleteHandler(result);
                return; //early out the sound banks.  we are already good!
            }

            // Only the SoundBank assets of the verified group are collected into a separate group
            // and queried, so the other assets aren't checked again.
            var soundBankAssetGroup = Provider.Get<IAssetCache>().GetOrAddAssetGroup("soundBanks", IpId);
            foreach (var cachedAsset in result.Assets.Values)
            {
                if (cachedAsset.AssetType == AssetType.SoundBank)
                {
                    soundBankAssetGroup.AddAsset(cachedAsset);
                }
            }

            QueryForUpdates(soundBankAssetGroup);
        }

        private void QueryForUpdates(CacheAssetGroup assetGroup)
        {
            ProgressIndicatorSignals.SetTitle.Dispatch("Checking for Updates");
            // The progress display is tied to the asset group being queried.
            ProgressIndicatorSignals.SetBlockingProgress.Dispatch(assetGroup);
            assetGroup.QueryForUpdates(IpAssetQueryCompleteHandler);
        }

        private void IpAssetQueryCompleteHandler(CacheAssetGroup result)
        {
            Debug.Log("IpQuery Result Complete: " + result);
            // Progress resets to zero before downloading; any other status goes straight to the
            // final step.
            if (result.Status == CacheAssetGroupStatus.UpdatesAvailable)
            {
                ProgressIndicatorSignals.ReportProgress.Dispatch(result, 0.0f);
                ProgressIndicatorSignals.SetTitle.Dispatch("Downloading Updates");
                result.UpdateAssets(IpAssetUpdateCompleteHandler);
            }
            else
            {
                IpAssetUpdateCompleteHandler(result);
            }
        }

        private void IpAssetUpdateCompleteHandler(CacheAssetGroup result)
        {
            Debug.Log("IpUpdate Result Complete: " + result);


            // Core data loads from the metadata cache folder before the sound bank, portrait and
            // default character steps below.
            string cachePath = Provider.Get<ICacheManager>().GetIpDataCachePath(IpId, AssetType.MetaData);
            Provider.Get<IDataPersistanceSystem>().LoadCoreData(cachePath);

            IpLoadRequiredSoundBanks();
            LoadHeroPortraits();
            VerifyIpDefaultCharacters(Provider.Get<ICacheManager>().GetIpDataCachePath(IpId, AssetType.DefaultCharacter));

            // Timestamps are saved only at the end of the chain, so a run that stops earlier
            // leaves the previous values in place.
            PlayerPrefs.SetString(MetaDataDateKey, m_heartBeatData.MetaDataTimestamp.ToString());
            PlayerPrefs.SetString(SoundBankDateKey, m_heartBeatData.SoundBankTimestamp.ToString());
            PlayerPrefs.Save();

            // Receives the last group handled, which on the local path can be the sound bank group
            // rather than the IP asset group.
            m_completedCallback.TryExecute(result);
        }
        
        private void IpLoadRequiredSoundBanks()
        {
            IpConfiguration currentIp = Provider.Get<ITemplatizationManager>().CurrentIpConfiguration;
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.LoadSoundBanks.Dispatch(currentIp.RequiredSoundBanks);
        }

        private void LoadHeroPortraits()
        {
            var portraitDefinitions = Provider.Get<IDataPersistanceSystem>().AvailableHeroPortraitDefinitions;
            var heroPortraitGroup = Provider.Get<IAssetCache>().GetOrAddAssetGroup("heroPortraits", IpId);
            foreach (HeroPortraitDefinition definition in portraitDefinitions)
            {
                foreach (string imagePath in definition.ImagePaths)
                {
                    heroPortraitGroup.AddAsset(imagePath, AssetType.Image);
                }
            }
            // The portrait query runs with no callback, so completion doesn't wait for it.
            heroPortraitGroup.QueryForUpdates(null);
        }

        private void VerifyIpDefaultCharacters(string cachePath)
        {
            Provider.Get<IDataPersistanceSystem>().VerifyIpDefaultCharacters(cachePath);
        }
    }
}
