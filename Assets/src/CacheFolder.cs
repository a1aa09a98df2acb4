/*
 * Describes one asset-type folder of a per-IP cache with its local and remote base paths.
 * EnsureLocalPathExists creates the directory and reports failure through ErrorMessage and
 * Exception rather than throwing.
 */
using NortaTec.Adventures.Data.DataPersistance;
using System;
using System.IO;
using UnityEngine;

public class CacheFolder
{
    public AssetType AssetType;
    public string FolderId;
    public string FullLocalPath;
    public string FullRemotePath;
    public long SizeOfAllUpdates = 0;
    public string ErrorMessage;
    public Exception Exception;

    public bool EnsureLocalPathExists()
    {
        if (string.IsNullOrEmpty(FullLocalPath))
        {
            ErrorMessage = string.Format("{0}: cache folder local path is empty", FolderId);
            return false;
        }

        try
        {
	        if (!Directory.Exists(FullLocalPath))
	        {
	            Directory.CreateDirectory(FullLocalPath);
	        }
        }
        catch (Exception ex)
        {
	        ErrorMessage = "Error in EnsureLocalPathExists";
            Exception = ex;
            return false;
        }

        return true;
    }

    public void InitializeAsset(CachedAssetInfo asset)
    {
        asset.LocalPath = Path.Combine(FullLocalPath, asset.Name);
        // Plain concatenation, so FullRemotePath must already end in a slash, as IpDataCache
        // builds it.
        asset.RemotePath = FullRemotePath + asset.Name;
        // MinValue means no local time is known yet, so any remote time counts as newer.
        asset.LocalDateTime = DateTime.MinValue;
        asset.SetStatus(CacheAssetStatus.NoStatus);
    }
}
