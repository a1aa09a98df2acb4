/*
 * Tracks a named set of cached assets through three asynchronous passes: local verification,
 * remote status query and download. Each pass sets the group Status, fills m_pendingQueryItems
 * with the assets involved and asks the ICacheManager from the Provider to work on each one. The
 * group then waits. Every asset's StatusChanged is wired to AssetStatusChangedHandler, which
 * routes by the current group Status, removes answered assets from the pending set, dispatches
 * progress, and settles the group status once the set is empty. The group StatusChanged then
 * fires. A pass with nothing to do completes at once. UpdateAssets only acts on assets whose
 * status is already UpdateAvailable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class CacheAssetGroup
	{
		/// <summary>
		/// Passed to every ICacheManager call and shown by ToString.
		/// </summary>
		public string IpId;
		public string GroupTag;
		public CacheAssetGroupStatus Status;
		/// <summary>
		/// Counted only during LocallyVerify; reset at the start of that pass alone.
		/// </summary>
		public int MissingLocalCount;
		/// <summary>
		/// Sum of RemoteSize over the assets answered in the query pass.
		/// </summary>
		public int TotalSize;
		/// <summary>
		/// Bytes with an update available after a query. During Updating it shrinks as assets
		/// verify, so it counts bytes still to fetch. UpdateAssets does not reset it and relies on
		/// the previous query's value.
		/// </summary>
		public int UpdateSize;

		// Stopwatch for performance measuring purposes
		public Stopwatch Stopwatch;

		public Dictionary<string, CachedAssetInfo> Assets { get; private set; }

		/// <summary>
		/// Fires when a pass completes. Callbacks given to the pass methods are attached as
		/// one-time listeners, so each one hears only the next dispatch.
		/// </summary>
		public Signal<CacheAssetGroup> StatusChanged = new Signal<CacheAssetGroup>();

		private readonly IpAssetIndex m_ipAssetIndex;
		/// <summary>
		/// The assets still awaited in the current pass; cleared at the start of every pass.
		/// </summary>
		private readonly HashSet<CachedAssetInfo> m_pendingQueryItems = new HashSet<CachedAssetInfo>();

		public CacheAssetGroup(IpAssetIndex ipAssetIndex)
		{
			m_ipAssetIndex = ipAssetIndex;
			Assets = new Dictionary<string, CachedAssetInfo>();
			Status = CacheAssetGroupStatus.NoStatus;
		}

		/// <summary>
		/// Null or empty names are ignored. An "ip:" prefix is stripped, so "ip:hero.png" and
		/// "hero.png" share the key "hero.png" and the second call does nothing. The info object
		/// comes from the IpAssetIndex given to the constructor rather than being created here.
		/// </summary>
		public void AddAsset(string name, AssetType assetType)
		{
			if (string.IsNullOrEmpty(name)) return;

			if (name.StartsWith("ip:")) name = name.Substring(3);

			if (Assets.ContainsKey(name)) return;

			var assetInfo = m_ipAssetIndex.GetOrAddAsset(name, assetType);

			assetInfo.StatusChanged.AddListener(AssetStatusChangedHandler);

			Assets.Add(name, assetInfo);

		} 


		/// <summary>
		/// Keys by the info's Name as is, without the "ip:" stripping done by the other overload. A
		/// duplicate name is ignored.
		/// </summary>
		public void AddAsset(CachedAssetInfo assetCacheInfo)
		{
			var key = assetCacheInfo.Name;
			if (Assets.ContainsKey(key)) return;

			assetCacheInfo.StatusChanged.AddListener(AssetStatusChangedHandler);

			Assets.Add(key, assetCacheInfo);
		}

		/// <summary>
		/// Verifies the assets locally.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void LocallyVerify(Action<CacheAssetGroup> callback)
		{
			// The callback is registered before the busy check, so a caller arriving during a
			// running pass is still told when that pass ends.
			if (callback != null)
				StatusChanged.AddOneTimeListener(callback);

			// A call during any running pass returns without restarting it. Finished states such
			// as Verified or MissingLocalAssets allow a new pass.
			if (Status == CacheAssetGroupStatus.GettingLocalStatus  || 
				Status == CacheAssetGroupStatus.GettingStatus 		||
				Status == CacheAssetGroupStatus.Updating)
			{
				Console.WriteLine("CacheAssetGroup already " + Status);
				return;
			}

			Status = CacheAssetGroupStatus.GettingLocalStatus;

			// Start the stopwatch
			Stopwatch = Stopwatch.StartNew();

			m_pendingQueryItems.Clear();
			MissingLocalCount = 0;
			TotalSize = 0;
			UpdateSize = 0;

			var cacheManager = Provider.Get<ICacheManager>();

			// All assets enter the pending set before any verification starts. If a report arrived
			// synchronously, the set therefore could not empty after the first asset and end the
			// pass early.
			foreach (var assetCacheInfo in Assets.Values)
			{
				m_pendingQueryItems.Add(assetCacheInfo);
			}

			foreach (var assetInfo in Assets.Values)
			{
				cacheManager.LocallyVerifyAsset(IpId, assetInfo, null);
			}

			// Only an empty group completes here; otherwise completion comes from the handler.
			CompleteWhenNothingStarted(Assets.Count);
		}

		/// <summary>
		/// Queries for updates.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void QueryForUpdates(Action<CacheAssetGroup> callback)
		{
			if (callback != null)
				StatusChanged.AddOneTimeListener(callback);
			
			// Unlike LocallyVerify, a running local pass does not block this. The status switches
			// to GettingStatus, and later local reports then go to the query handler, which
			// ignores them.
			if (Status == CacheAssetGroupStatus.GettingStatus)
			{
				Console.WriteLine("CacheAssetGroup already GettingStatus");
				return;
			}

			if (Status == CacheAssetGroupStatus.Updating)
			{
				Console.WriteLine ("CacheAssetGroup already Updating");
				return;
			}

			Status = CacheAssetGroupStatus.GettingStatus;

			// Start the stopwatch
			Stopwatch = Stopwatch.StartNew();

			// MissingLocalCount is kept from the last local pass.
			m_pendingQueryItems.Clear();
			TotalSize = 0;
			UpdateSize = 0;

			var cacheManager = Provider.Get<ICacheManager>();
			
			foreach (var assetCacheInfo in Assets.Values)
			{
				m_pendingQueryItems.Add(assetCacheInfo);
			}

			foreach (var assetInfo in Assets.Values)
			{
				cacheManager.UpdateAssetStatus(IpId, assetInfo, null);
			}

			CompleteWhenNothingStarted(Assets.Count);
		}

		public void UpdateAssets(Action<CacheAssetGroup> callback)
		{
			// A Verified group invokes the callback directly through TryExecute and starts no
			// work, instead of going through the signal.
			if (Status == CacheAssetGroupStatus.Verified)
			{
				Console.WriteLine("CacheAssetGroup already Verified");
				callback.TryExecute(this);
				return;
			}

			if (callback != null)
				StatusChanged.AddOneTimeListener(callback);

			if (Status == CacheAssetGroupStatus.GettingStatus)
			{
				Console.WriteLine("CacheAssetGroup already GettingStatus");
				return;
			}

			if (Status == CacheAssetGroupStatus.Updating)
			{
				Console.WriteLine("CacheAssetGroup already Updating");
				return;
			}

			Status = CacheAssetGroupStatus.Updating;

			// Start the stopwatch
			Stopwatch = Stopwatch.StartNew();

			m_pendingQueryItems.Clear();

			var cacheManager = Provider.Get<ICacheManager>();
			// The count is taken before the loop so it stays fixed. For example, 5 assets with 2
			// UpdateAvailable start 2 downloads, and there is no immediate completion.
			var updateCount = Assets.Values.Count(t => t.Status == CacheAssetStatus.UpdateAvailable);
			
			foreach (var assetCacheInfo in Assets.Values)
			{
				if (assetCacheInfo.Status != CacheAssetStatus.UpdateAvailable) continue;

				m_pendingQueryItems.Add(assetCacheInfo);
				cacheManager.UpdateAsset(IpId, assetCacheInfo, null);

			}

			CompleteWhenNothingStarted(updateCount);
		}

		/// <summary>
		/// A group with nothing to check or download is done at once.
		/// </summary>
		private void CompleteWhenNothingStarted(int startedCount)
		{
			// Zero started means Verified, including an UpdateAssets call where no asset was
			// UpdateAvailable.
			if (startedCount == 0)
			{
				Status = CacheAssetGroupStatus.Verified;
				StatusChanged.Dispatch(this);
			}
		}

		/// <summary>
		/// Reports that arrive while the group is in any other status, such as NoStatus or
		/// Verified, are dropped.
		/// </summary>
		private void AssetStatusChangedHandler(CachedAssetInfo assetCacheInfo)
		{
			switch (Status)
			{
				case CacheAssetGroupStatus.GettingLocalStatus:
					AssetStatusChangedWhileGettingLocalStatus(assetCacheInfo);
					break;
				case CacheAssetGroupStatus.GettingStatus:
					AssetStatusChangedWhileGettingStatus(assetCacheInfo);
					break;
				case CacheAssetGroupStatus.Updating:
					AssetStatusChangedWhileUpdating(assetCacheInfo);
					break;
			}
		}

		private void AssetStatusChangedWhileGettingLocalStatus(CachedAssetInfo assetCacheInfo)
		{
			if (assetCacheInfo.Status == CacheAssetStatus.NoStatus ||
				assetCacheInfo.Status == CacheAssetStatus.GettingLocalStatus)
			{// This is called with an initial status of GettingLocalStatus, which we want to ignore
				return;
			}

			if (assetCacheInfo.Status != CacheAssetStatus.LocallyAvailable && 
				assetCacheInfo.Status != CacheAssetStatus.MissingLocally)
			{
				Console.WriteLine("Invalid Query Status: {0} - should be LocallyAvailable or NotLocallyAvailable", assetCacheInfo.Status);
			}

			// Counted before removal; this feeds the final MissingLocalAssets or Verified choice.
			if (assetCacheInfo.Status == CacheAssetStatus.MissingLocally) MissingLocalCount++;

			m_pendingQueryItems.Remove(assetCacheInfo);

			// Progress is answered assets over all assets. For example, 4 assets with 1 still
			// pending gives (4-1)/4 = 0.75.
			ProgressIndicatorSignals.ReportProgress.Dispatch(this, (Assets.Count - m_pendingQueryItems.Count)/(float)Assets.Count) ;

			if (m_pendingQueryItems.Count == 0)
			{
				// Now we know we have the update info
				Status = (MissingLocalCount > 0 ?  CacheAssetGroupStatus.MissingLocalAssets : CacheAssetGroupStatus.Verified);

				// Stop the stopwatch
				Stopwatch.Stop();
				Console.WriteLine("Local Verification: {0} took {1}\n{2}", GroupTag, Stopwatch.Elapsed, this);	 

				StatusChanged.Dispatch(this);
			}
		}

		/// <summary>
		/// Interim and local-pass statuses are ignored. Any other status, including Error, counts
		/// as answered and adds its RemoteSize to TotalSize. For example, a Verified asset of 100
		/// and an UpdateAvailable one of 50 give TotalSize 150 and UpdateSize 50, and the group
		/// ends UpdatesAvailable.
		/// </summary>
		private void AssetStatusChangedWhileGettingStatus(CachedAssetInfo assetCacheInfo)
		{
			if (assetCacheInfo.Status == CacheAssetStatus.NoStatus ||
				assetCacheInfo.Status == CacheAssetStatus.GettingUpdateStatus || // This is called with an initial status of GettingUpdateStatus, which we want to ignore
				assetCacheInfo.Status == CacheAssetStatus.GettingLocalStatus ||
				assetCacheInfo.Status == CacheAssetStatus.LocallyAvailable ||
				assetCacheInfo.Status == CacheAssetStatus.MissingLocally)
			{
				return;
			}
				
			if (assetCacheInfo.Status != CacheAssetStatus.UpdateAvailable && 
				assetCacheInfo.Status != CacheAssetStatus.Verified)
			{
				Console.WriteLine("Invalid Query Status: {0} - should be UpdateAvailable or Verified", assetCacheInfo.Status);
			}

			m_pendingQueryItems.Remove(assetCacheInfo);

			TotalSize += assetCacheInfo.RemoteSize;

			if (assetCacheInfo.Status == CacheAssetStatus.UpdateAvailable) UpdateSize += assetCacheInfo.RemoteSize;

			ProgressIndicatorSignals.ReportProgress.Dispatch(this, (Assets.Count - m_pendingQueryItems.Count)/(float)Assets.Count) ;

			if (m_pendingQueryItems.Count == 0)
			{
				// Now we know we have the update info
				Status = (UpdateSize > 0 ? CacheAssetGroupStatus.UpdatesAvailable : CacheAssetGroupStatus.Verified);

				// Stop the stopwatch
				Stopwatch.Stop();
				Console.WriteLine("QueryForUpdates: {0} took {1}\n{2}", GroupTag, Stopwatch.Elapsed, this);
				
				StatusChanged.Dispatch(this);
			}
		}

		private void AssetStatusChangedWhileUpdating(CachedAssetInfo assetCacheInfo)
		{
			if (assetCacheInfo.Status == CacheAssetStatus.Updating)
			{
				return;
			}
			
			// Only a Verified asset reduces UpdateSize. Any other final status leaves its bytes
			// counted, so the group ends UpdatesAvailable.
			if (assetCacheInfo.Status != CacheAssetStatus.Verified)
			{
				Console.WriteLine("Invalid Query Status: {0} - should be StatusAvailable", assetCacheInfo.Status);
			}

			m_pendingQueryItems.Remove(assetCacheInfo);

			if (assetCacheInfo.Status == CacheAssetStatus.Verified) UpdateSize -= assetCacheInfo.RemoteSize;


			// Progress here is by bytes. With TotalSize 150 and UpdateSize 50 it starts near
			// 100/150 = 0.67 and reaches 1 when the 50-byte asset verifies.
			ProgressIndicatorSignals.ReportProgress.Dispatch(this, (TotalSize - UpdateSize)/(float)TotalSize) ;

			if (m_pendingQueryItems.Count == 0)
			{
				// Now we have downloaded all files
				Status = (UpdateSize > 0 ? CacheAssetGroupStatus.UpdatesAvailable : CacheAssetGroupStatus.Verified);

				// Stop the stopwatch
				Stopwatch.Stop();
				Console.WriteLine("Updating Assets: {0} took {1}\n{2}", GroupTag, Stopwatch.Elapsed, this);

				StatusChanged.Dispatch(this);
			}
		}

		public override string ToString()
		{
			// The parentheses show TotalSize, then UpdateSize.
			return string.Format("QueryResults: {0}-{1} ({2}/{3}) Status: {4}", IpId, GroupTag, TotalSize, UpdateSize, Status); 
		}
	}

}
