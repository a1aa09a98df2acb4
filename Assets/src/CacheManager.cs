/*
 * Keeps asset files for each IP id in a local folder tree and compares them with content fetched
 * through PlayFab. Each public call that takes an ipId first builds or reuses that id's
 * IpDataCache, then fills in the asset's paths if it is still in Instantiated status. Status
 * checks request a HEAD download URL and compare the remote Last-Modified header with the local
 * file's write time. Updates download the file and write it to disk. Network work runs as
 * coroutines, and each outcome, including errors, ends with the asset's status set and the
 * callback called. Initialize must come first, since it sets the root path and the Wi-Fi-only
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Settings;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using UnityEngine;
using UnityEngine.Networking;

public class CacheManager : ICacheManager
{
    /// <summary>
    /// Used as the local folder under the persistence path and also as the remote key prefix passed
    /// to IpDataCache.Configure.
    /// </summary>
    public const string RootIpDataFolder = "IP_Data";

    private bool isDownloadWifiOnly;

    private const string DownloadWifiOnlyKey = "DownloadWifiOnly";

    private readonly Dictionary<string, IpDataCache> m_ipDataCaches = new Dictionary<string, IpDataCache>();

    public string FullLocalIpDataPath { get; private set; }

    public ICacheManager Initialize()
    {
        SettingsSignals.SettingChanged.AddListener(SettingChangedHandler);

        FullLocalIpDataPath = Path.Combine(Provider.Get<IDataPersistanceSystem>().PersistanceDataPath, RootIpDataFolder);

        // Defaults to false when the key is absent; SettingChangedHandler writes bool.TrueString
        // or bool.FalseString, which bool.Parse reads back.
        isDownloadWifiOnly = bool.Parse(PlayerPrefs.GetString(DownloadWifiOnlyKey, bool.FalseString));

        return this;
    }

    private void SettingChangedHandler(UserSettings settings)
    {
        // The new value is cached in memory and persisted, so the next Initialize starts from it.
        isDownloadWifiOnly = settings.DownloadWifiOnly.IsOn;

        PlayerPrefs.SetString(DownloadWifiOnlyKey, isDownloadWifiOnly ? bool.TrueString : bool.FalseString);
        PlayerPrefs.Save();

        Debug.Log("DownloadWifiOnly = " + isDownloadWifiOnly);
    }

    public void UpdateAssetStatus(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
    {
        InitializeAsset(ipId, asset);

        UpdateAssetStatus(asset, callback);
        
    }

    public void UpdateAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
    {
        InitializeAsset(ipId, asset);

        UpdateAsset(asset, callback);
    }

    private void InitializeAsset(string ipId, CachedAssetInfo asset)
    {
        // Only assets still in Instantiated status get their paths assigned; assets already set up
        // keep their paths and status.
        if (asset.Status == CacheAssetStatus.Instantiated)
        {
            IpDataCache ipDataCache = GetIpDataCache(ipId);
            CacheFolder cacheFolder = ipDataCache.GetCacheFolder(asset.AssetType);
            cacheFolder.InitializeAsset(asset);
        }
    }

    public string GetIpDataCachePath(string ipId, AssetType assetType)
    {
        IpDataCache ipDataCache = GetIpDataCache(ipId);
        return ipDataCache.GetCacheFolder(assetType).FullLocalPath;
    }

    private IpDataCache GetIpDataCache(string ipId)
    {
        IpDataCache ipDataCache;

        // One IpDataCache per ipId is created on first use and reused afterwards; creating it also
        // creates its folders on disk.
        if (!m_ipDataCaches.TryGetValue(ipId, out ipDataCache))
        {
            ipDataCache = new IpDataCache().Configure(ipId, RootIpDataFolder, FullLocalIpDataPath);
            m_ipDataCaches.Add(ipId, ipDataCache);
        }
        return ipDataCache;
    }

    public void UpdateAssetStatus(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
    {
        try
        {
            // The local check runs first so that LocalDateTime is current before the coroutine
            // compares it with the remote time.
            LocallyVerifyAsset(asset, null);

            asset.SetStatus(CacheAssetStatus.GettingUpdateStatus);

            // A HEAD URL lets the check read the response headers without downloading the file.
            var request = new GetContentDownloadUrlRequest
            {
                HttpMethod = "HEAD",
                Key = asset.RemotePath,
                ThruCDN = false
            };

            // In Wi-Fi-only mode, any connection other than a local-area one is refused. The throw
            // lands in the catch below and is reported as an error status.
            if (isDownloadWifiOnly && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                throw new Exception("Unable to download via wifi only");
            }

            PlayFabClientAPI.GetContentDownloadUrl(request, r =>
            {
                // This class is not a MonoBehaviour, so the PlayFabHttp singleton hosts the
                // coroutines that handle each result.
                SingletonMonoBehaviour<PlayFabHttp>.instance.StartCoroutine(UpdateAssetStatus(asset, r, callback));
            }, e =>
            {
                SingletonMonoBehaviour<PlayFabHttp>.instance.StartCoroutine(UpdateAssetStatus(asset, e, callback));
            });
        }
        catch (Exception ex)
        {
            // Errors raised here also go through a coroutine that waits a frame, so the callback
            // runs later rather than during this call.
            SingletonMonoBehaviour<PlayFabHttp>.instance.StartCoroutine(UpdateAssetStatus(asset, ex, callback));
        }

    }

    public void LocallyVerifyAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
    {
        InitializeAsset(ipId, asset);
        LocallyVerifyAsset(asset, callback);

    }

    public void LocallyVerifyAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
    {
        try
        {
            if (File.Exists(asset.LocalPath))
            {
                // Kept in UTC to match the remote time, which is converted with ToUniversalTime.
                asset.LocalDateTime = File.GetLastWriteTimeUtc(asset.LocalPath);
                asset.LocallyAvailable = true;
                asset.SetStatus(CacheAssetStatus.LocallyAvailable);
            }
            else
            {
                asset.LocallyAvailable = false;
                // LocalDateTime is left as it was. For a freshly initialized asset it stays at
                // DateTime.MinValue.
                asset.SetStatus(CacheAssetStatus.MissingLocally);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            asset.SetErrorStatus(e.Message);
        }

        callback.TryExecute(asset);
    }

    private IEnumerator UpdateAssetStatus(CachedAssetInfo asset, Exception ex, Action<CachedAssetInfo> callback)
    {
        // Waiting one frame keeps error callbacks as asynchronous as the success path.
        yield return null;

        Debug.Log(ex);
        asset.SetErrorStatus(ex.Message);

        callback.TryExecute(asset);
    }

    private IEnumerator UpdateAssetStatus(CachedAssetInfo asset, PlayFabError e, Action<CachedAssetInfo> callback)
    {
        yield return null;

        Debug.Log(e.ErrorMessage);
        asset.SetErrorStatus(e.ErrorMessage);

        callback.TryExecute(asset);
    }


    private IEnumerator UpdateAssetStatus(CachedAssetInfo asset, GetContentDownloadUrlResult r, Action<CachedAssetInfo> callback)
    {
        var uReq = UnityWebRequest.Head(r.URL);

        yield return uReq.Send();

        try
        {
            var lastModified = uReq.GetResponseHeader("Last-Modified");

            if (!string.IsNullOrEmpty(lastModified))
            {
                // ToUniversalTime makes the parsed header comparable with the UTC write time of
                // the local file.
                asset.RemoteDateTime = DateTime.Parse(lastModified).ToUniversalTime();
                // A missing or non-numeric Content-Length leaves RemoteSize at 0, since TryParse
                // outputs 0 on failure.
                Int32.TryParse(uReq.GetResponseHeader("Content-Length"), out asset.RemoteSize);
                // Only a strictly newer remote time gives UpdateAvailable. An asset with no local
                // file, still at MinValue, therefore reports UpdateAvailable.
                asset.SetStatus(asset.RemoteDateTime > asset.LocalDateTime ? CacheAssetStatus.UpdateAvailable : CacheAssetStatus.Verified);
            }
            else
            {
                Debug.Log("CM: Response does not contain LAST-MODIFIED");
                asset.SetErrorStatus("Response does not contain LAST-MODIFIED");
            }

        }
        catch (Exception e)
        {
            Debug.Log(e);
            asset.SetErrorStatus(e.Message);
        }
        finally
        {
            // On every path, including a parse failure, the request is disposed and the callback
            // runs.
            uReq.Dispose();
            callback.TryExecute(asset);
        }
    }

    public void UpdateAsset(CachedAssetInfo asset, Action<CachedAssetInfo> callback)
    {
        try
        {
            asset.SetStatus(CacheAssetStatus.Updating);

            var request = new GetContentDownloadUrlRequest
            {
                Key = asset.RemotePath,
                ThruCDN = false
            };

            // Same Wi-Fi-only rule as the status check; the failure is reported through the
            // exception coroutine.
            if (isDownloadWifiOnly && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                throw new Exception("Unable to download via wifi only");
            }

            PlayFabClientAPI.GetContentDownloadUrl(request, r =>
            {
                SingletonMonoBehaviour<PlayFabHttp>.instance.StartCoroutine(UpdateAsset(asset, r, callback));
            }, e =>
            {
                SingletonMonoBehaviour<PlayFabHttp>.instance.StartCoroutine(UpdateAsset(asset, e, callback));
            });
        }
        catch (Exception ex)
        {
            SingletonMonoBehaviour<PlayFabHttp>.instance.StartCoroutine(UpdateAsset(asset, ex, callback));
        }

    }

    private IEnumerator UpdateAsset(CachedAssetInfo asset, Exception ex, Action<CachedAssetInfo> callback)
    {
        yield return null;

        Debug.Log(ex);
        asset.SetErrorStatus(ex.Message);

        callback.TryExecute(asset);
    }

    private IEnumerator UpdateAsset(CachedAssetInfo asset, PlayFabError e, Action<CachedAssetInfo> callback)
    {
        yield return null;

        asset.SetErrorStatus(e.ErrorMessage);
        // Only the download path passes PlayFab errors to the shared error handler; the status
        // path just logs them.
        PlayFabErrorHandler.HandlePlayFabError(e);

        callback.TryExecute(asset);

    }

    private IEnumerator UpdateAsset(CachedAssetInfo asset, GetContentDownloadUrlResult r, Action<CachedAssetInfo> callback)
    {
        var www = new WWW(r.URL);

        yield return www;

        try
        {
            // A response without Last-Modified is treated as a failure and nothing is written to
            // disk.
            if (www.responseHeaders.ContainsKey("LAST-MODIFIED"))
            {

                // Overwrites any existing file. The target folder was created when the IpDataCache
                // was configured.
                File.WriteAllBytes(asset.LocalPath, www.bytes);

                asset.LocallyAvailable = true;
                // The new file's write time is normally later than the remote modified time, so a
                // following status check yields Verified.
                asset.LocalDateTime = File.GetLastWriteTimeUtc(asset.LocalPath);

                asset.SetStatus(CacheAssetStatus.Verified);
            }
            else
            {
                Debug.Log("CM: Response does not contain LAST-MODIFIED");
                Debug.Log(www.text);
                asset.SetErrorStatus("Response does not contain LAST-MODIFIED");
            }

        }
        catch (Exception e)
        {
            Debug.Log(e);
            asset.SetErrorStatus(e.Message);
        }
        finally
        {
            callback.TryExecute(asset);
        }
    }
}
