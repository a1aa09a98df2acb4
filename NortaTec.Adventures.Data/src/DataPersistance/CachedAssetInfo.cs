/*
 * Holds the local and remote facts about one cached asset, plus a status that only changes through
 * SetStatus or SetErrorStatus. Each status change dispatches StatusChanged so that listening
 * groups can react.
 */
using System;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class CachedAssetInfo
	{
		public string Name;
		public AssetType AssetType;

		public string LocalPath;
		public string RemotePath;

		public DateTime LocalDateTime;
		public DateTime RemoteDateTime;

		public int LocalSize;
		public int RemoteSize;

		public bool LocallyAvailable;
		public bool UpdateAvailable;

		public CacheAssetStatus Status { get; private set; }
		public string ErrorMessage { get; private set; }

		public Signal<CachedAssetInfo> StatusChanged = new Signal<CachedAssetInfo>();


		public CachedAssetInfo()
		{
			Status = CacheAssetStatus.Instantiated;
		}


		public void SetErrorStatus(string errorMessage)
		{
			ErrorMessage = errorMessage;
			SetStatus(CacheAssetStatus.Error);
		}

		/// <summary>
		/// Non-error statuses clear ErrorMessage, and Verified clears UpdateAvailable, both before
		/// the dispatch so listeners read matching fields. It dispatches even when the status is
		/// unchanged.
		/// </summary>
		public void SetStatus(CacheAssetStatus newStatus)
		{
			Status = newStatus;

			if (Status != CacheAssetStatus.Error) ErrorMessage = string.Empty;

			if (Status == CacheAssetStatus.Verified) UpdateAvailable = false;

			StatusChanged.Dispatch(this);
		}
	}

}
