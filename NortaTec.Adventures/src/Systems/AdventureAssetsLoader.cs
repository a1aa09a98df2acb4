/*
 * Loads an adventure's Lua manifest from the asset cache and then checks the adventure's asset
 * group, reporting the outcome through one callback. There are three flows. The blocking flow
 * verifies the manifest, loads it, queries the group for updates and downloads them under a
 * blocking progress indicator. The local-first flow checks the manifest and group locally and
 * falls back to blocking steps when they are not usable. The background flow reloads only a
 * changed manifest and only queries for updates. Each public method overwrites the shared fields,
 * so the callback that fires is the one from the latest call.
 */
using System;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Services;
using NortaTec.Core;
using NortaTec.Core.Signals;
using NortaTec.Core.Threading;
using NortaTec.Core.Extentions;

namespace NortaTec.Adventures.Systems
{
    public class AdventureAssetsLoader
    {
        #region Variables
        /// <summary>
        /// Index for the IP, set by GetIpIndexAndLuaCachedAsset before any verification step reads
        /// it.
        /// </summary>
        private IpAssetIndex m_ipAssetIndex;
        /// <summary>
        /// Cache entry for the "&lt;adventureId&gt;.lua" file; its LocalPath is what LoadAdventure
        /// reads.
        /// </summary>
        private CachedAssetInfo m_luaCachedAsset;

        /// <summary>
        /// Set by GetAdventureCacheAssetGroup for the current Adventure; the completion handlers
        /// read this field rather than their parameter.
        /// </summary>
        private CacheAssetGroup m_adventureCacheAssetGroup;

        /// <summary>
        /// Each flow ends by invoking this through TryExecute, with Success false and an
        /// ErrorMessage on failure, and Data set to Adventure in both cases.
        /// </summary>
        private Action<ActionAttemptResult<Adventure>> m_callback;

        /// <summary>
        /// Given by the caller in the overloads that take an Adventure, otherwise filled by
        /// LoadAdventure; it stays null if loading returns null.
        /// </summary>
        public Adventure Adventure { get; private set; }
        #endregion

        #region public methods
        /// <summary>
        /// Blocking flow: the manifest is verified and loaded first, because the asset group is
        /// looked up from the loaded Adventure.
        /// </summary>
        public void BlockingVerifyAll(string ipId, string adventureId, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;

            GetIpIndexAndLuaCachedAsset(ipId, adventureId);

            BeginBlockingVerifyAll();
        }

        /// <summary>
        /// Local-first flow by ids: a locally available manifest is loaded and its group checked
        /// locally, otherwise the whole blocking flow runs instead.
        /// </summary>
        public void LocalVerifyWithBlockingFallback(string ipId, string adventureId, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;

            GetIpIndexAndLuaCachedAsset(ipId, adventureId);

            m_ipAssetIndex.LocallyVerifyAsset(m_luaCachedAsset, NonBlockingAdventureManifestVerified);
        }

        /// <summary>
        /// For an Adventure already in memory: the manifest step is skipped and the flow goes
        /// straight to the local check of the asset group.
        /// </summary>
        public void LocalVerifyWithBlockingFallback(Adventure adventure, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;
            Adventure = adventure;

            GetIpIndexAndLuaCachedAsset(adventure.IpId, adventure.Id);

            NonBlockingLocallyVerifyAdventureAssets();
        }

        /// <summary>
        /// Background flow: progress is non-blocking, found updates are not downloaded, and the
        /// result is success unless the asset group cannot be obtained.
        /// </summary>
        public void BackgroundVerifyAll(Adventure adventure, Action<ActionAttemptResult<Adventure>> callback)
        {
            m_callback = callback;
            Adventure = adventure;

            GetIpIndexAndLuaCachedAsset(adventure.IpId, adventure.Id);

            ProgressIndicatorSignals.SetNonBlockingProgress.Dispatch(m_luaCachedAsset);
            m_ipAssetIndex.VerifyAsset(m_luaCachedAsset, BackgroundAdventureManifestVerified);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Must run before any verification because every step uses the two fields it sets; for
        /// example an adventure id "intro" maps to the asset key "intro.lua".
        /// </summary>
        void GetIpIndexAndLuaCachedAsset(string ipId, string adventureId)
        {
            m_ipAssetIndex = Provider.Get<IAssetCache>().GetOrAddIpIndex(ipId);
            m_luaCachedAsset = m_ipAssetIndex.GetOrAddAsset(adventureId + ".lua", AssetType.Adventure);
        }

        /// <summary>
        /// On failure the callback has already been invoked here, so callers only return when this
        /// gives false.
        /// </summary>
        bool GetAdventureCacheAssetGroup()
        {
            m_adventureCacheAssetGroup = Provider.Get<IAssetCache>().GetOrAddAssetGroup(Adventure);

            if (m_adventureCacheAssetGroup == null)
            {
                m_callback.TryExecute(new ActionAttemptResult<Adventure>() { Success = false, ErrorMessage = "Failed to load AdventureCacheAssetGroup", Data = Adventure });
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty IpId in the loaded file is filled from the current IP configuration, so the
        /// asset group and later lookups get an IP.
        /// </summary>
        private void LoadAdventure(string localPath)
        {
            Adventure = Provider.Get<IDataPersistanceSystem>().LoadAdventure(localPath);

            if (Adventure != null && string.IsNullOrEmpty(Adventure.IpId))
            {
                Adventure.IpId = Provider.Get<IDataPersistanceSystem>().CurrentIpConfiguration.IpId;
            }
        }
        #endregion

        #region Blocking Verification
        private void BeginBlockingVerifyAll()
        {
            ProgressIndicatorSignals.SetBlockingProgress.Dispatch(m_luaCachedAsset);
            ProgressIndicatorSignals.SetTitle.Dispatch("Loading Adventure");
            // The manifest takes progress from 0.2 here to 0.8 once it is verified.
            ProgressIndicatorSignals.ReportProgress.Dispatch(m_luaCachedAsset, .2f);

            m_ipAssetIndex.VerifyAsset(m_luaCachedAsset, BlockingAdventureManifestVerified);
        }

        private void BlockingAdventureManifestVerified(CachedAssetInfo cachedAssetInfo)
        {
            // Either status means a usable local file; any other status ends the flow with the
            // entry's own ErrorMessage.
            if (cachedAssetInfo.Status == CacheAssetStatus.LocallyAvailable || cachedAssetInfo.Status == CacheAssetStatus.Verified)
            {
                ProgressIndicatorSignals.ReportProgress.Dispatch(cachedAssetInfo, .8f);

                LoadAdventure(cachedAssetInfo.LocalPath);

                // The manifest's progress is closed before the group check, which opens its own
                // progress on the asset group.
                ProgressIndicatorSignals.CompleteProgress.Dispatch(cachedAssetInfo);

                BlockingVerifyAdventureAssets();
            }
            else
            {
                ProgressIndicatorSignals.CompleteProgress.Dispatch(cachedAssetInfo);

                m_callback.TryExecute(new ActionAttemptResult<Adventure>() { Success = false, ErrorMessage = cachedAssetInfo.ErrorMessage, Data = Adventure });
            }
        }

        private void BlockingVerifyAdventureAssets()
        {
            if (!GetAdventureCacheAssetGroup()) { return; }

            // A group that is already verified skips the update query and completes at once.
            if (m_adventureCacheAssetGroup.Status == CacheAssetGroupStatus.Verified)
            {
                BlockingVerifyAllComplete(m_adventureCacheAssetGroup);
                return;
            }

            ProgressIndicatorSignals.SetTitle.Dispatch("Checking for Updates");
            ProgressIndicatorSignals.SetBlockingProgress.Dispatch(m_adventureCacheAssetGroup);
            m_adventureCacheAssetGroup.QueryForUpdates(BlockingQueryAdventureAssetsComplete);
        }

        private void BlockingQueryAdventureAssetsComplete(CacheAssetGroup cacheAssetGroup)
        {
            // Any status other than UpdatesAvailable completes the flow, and
            // BlockingVerifyAllComplete reports that as success.
            if (cacheAssetGroup.Status != CacheAssetGroupStatus.UpdatesAvailable)
            {
                BlockingVerifyAllComplete(m_adventureCacheAssetGroup);
                return;
            }

            // Progress is reset to 0 on the group before downloading.
            ProgressIndicatorSignals.ReportProgress.Dispatch(cacheAssetGroup, 0);
            ProgressIndicatorSignals.SetTitle.Dispatch("Downloading Updates");
            cacheAssetGroup.UpdateAssets(BlockingVerifyAllComplete);
        }

        /// <summary>
        /// Reports success whatever status UpdateAssets or QueryForUpdates left on the group.
        /// </summary>
        private void BlockingVerifyAllComplete(CacheAssetGroup cacheAssetGroup)
        {
            ProgressIndicatorSignals.CompleteProgress.Dispatch(cacheAssetGroup);

            m_callback.TryExecute(new ActionAttemptResult<Adventure>() { Success = true, Data = Adventure });
        }
        #endregion

        #region Non Blocking Verification
        private void NonBlockingAdventureManifestVerified(CachedAssetInfo cachedAssetInfo)
        {
            // Decides on the LocallyAvailable flag, not on Status as the blocking handler does.
            if (cachedAssetInfo.LocallyAvailable)
            {
                LoadAdventure(cachedAssetInfo.LocalPath);

                NonBlockingLocallyVerifyAdventureAssets();
            }
            else
            {
                // Restarts on the same Lua entry with a full verification and blocking progress.
                BeginBlockingVerifyAll();
            }
        }

        private void NonBlockingLocallyVerifyAdventureAssets()
        {
            if (!GetAdventureCacheAssetGroup()) { return; }

            ProgressIndicatorSignals.SetNonBlockingProgress.Dispatch(m_adventureCacheAssetGroup);

            m_adventureCacheAssetGroup.LocallyVerify(NonBlockingLocallyVerifyAllComplete);
        }

        /// <summary>
        /// A group that is missing local assets still counts as success here, so those assets are
        /// not fetched; any other status falls through to the blocking update query and download.
        /// </summary>
        private void NonBlockingLocallyVerifyAllComplete(CacheAssetGroup cacheAssetGroup)
        {
            if (m_adventureCacheAssetGroup.Status == CacheAssetGroupStatus.MissingLocalAssets ||
                m_adventureCacheAssetGroup.Status == CacheAssetGroupStatus.Verified)
            {
                m_callback.TryExecute(new ActionAttemptResult<Adventure>() { Success = true, Data = Adventure });
            }
            else
            {
                BlockingVerifyAdventureAssets();
            }
        }
        #endregion

        #region Background Verification
        private void BackgroundAdventureManifestVerified(CachedAssetInfo cachedAssetInfo)
        {
            // The caller's Adventure is replaced only when the local file's time differs from
            // Adventure.SourceFileTimeStamp; if the file is not local, the caller's instance is
            // kept.
            if(cachedAssetInfo.LocallyAvailable && Adventure.SourceFileTimeStamp != cachedAssetInfo.LocalDateTime)
            {
                LoadAdventure(cachedAssetInfo.LocalPath);
            }

            // Runs whatever the manifest result was.
            BackgroundVerifyAdventureAssets();
        }

        private void BackgroundVerifyAdventureAssets()
        {
            if (!GetAdventureCacheAssetGroup()) { return; }

            if (m_adventureCacheAssetGroup.Status == CacheAssetGroupStatus.Verified)
            {
                BackgroundVerifyAllComplete(m_adventureCacheAssetGroup);
                return;
            }

            // Only queries; UpdateAssets is never called in this flow, so found updates stay
            // undownloaded.
            m_adventureCacheAssetGroup.QueryForUpdates(BackgroundVerifyAllComplete);
        }

        private void BackgroundVerifyAllComplete(CacheAssetGroup cacheAssetGroupd)
        {
            m_callback.TryExecute(new ActionAttemptResult<Adventure>() { Success = true, Data = Adventure });
        }
        #endregion
    }
}
