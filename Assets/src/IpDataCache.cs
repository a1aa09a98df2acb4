/*
 * Lays out the cache for one IP id: a local folder under the given root and a remote key prefix,
 * each with one subfolder per asset type. Configure sets both base paths, then rebuilds one
 * CacheFolder per type and creates the local directories as it goes. A folder whose directory
 * cannot be created is logged and left out of CacheFolders. Sound banks are stored under the app's
 * persistent data path rather than the IP folder, so all IP ids share that folder.
 */
using NortaTec.Adventures.Data.DataPersistance;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class IpDataCache
{
    public const string AdventureManifestExt = ".lua";
    public const string MetaDataFolder = "Metadata";
    public const string AdventuresFolder = "Adventures";
    public const string DefaultCharacterFolder = "DefaultCharacters";
    public const string ImagesFolder = "Images";
    public const string SkinsFolder = "Skins";
    public const string SoundBanks = "SoundBanks/Android";

    public Dictionary<AssetType, string> AssetTypeToFolderMap = new Dictionary<AssetType, string>()
    {
        {AssetType.Adventure, AdventuresFolder},
        {AssetType.DefaultCharacter, DefaultCharacterFolder},
        {AssetType.Image, ImagesFolder},
        {AssetType.MetaData, MetaDataFolder},
        {AssetType.Skin, SkinsFolder},
        {AssetType.SoundBank, SoundBanks}
    };

	public string IpName { get; private set; }

    public string FullLocalPath { get; private set; } 
    public string FullRemotePath { get; private set; }

    public readonly Dictionary<AssetType, CacheFolder> CacheFolders = new Dictionary<AssetType, CacheFolder>();

    public IpDataCache()
    {
    }

    public IpDataCache Configure(string ipName, string fullRemoteIpDataPath, string fullLocalIpDataPath)
    {
        IpName = ipName;
        FullLocalPath = Path.Combine(fullLocalIpDataPath, ipName);
        // Example: Configure("x", "IP_Data", root) gives the remote prefix "IP_Data/x/", and the
        // Images folder then gets "IP_Data/x/Images/".
        FullRemotePath = string.Format("{0}/{1}/", fullRemoteIpDataPath, ipName);

        BuildCacheFolders();

        return this;
    }

    private void BuildCacheFolders()
    {
        // Clearing first lets Configure be called again without duplicate-key failures in Add.
        CacheFolders.Clear();

        BuildCacheFolder(AssetType.Adventure);
        BuildCacheFolder(AssetType.DefaultCharacter);
        BuildCacheFolder(AssetType.Image);

        BuildCacheFolder(AssetType.MetaData);
        BuildCacheFolder(AssetType.Skin);
        BuildCacheFolder(AssetType.SoundBank);
    }

    private void BuildCacheFolder(AssetType assetType)
    {
        // A type missing from the map would throw here; each type built below has an entry.
        string folderId = AssetTypeToFolderMap[assetType];

        var cacheFolder = new CacheFolder()
        {
            AssetType = assetType,
            FolderId = folderId,
            FullLocalPath = assetType == AssetType.SoundBank ? Path.Combine(Application.persistentDataPath, folderId) : Path.Combine(FullLocalPath, folderId),
            FullRemotePath = string.Format("{0}{1}/", FullRemotePath, folderId)
        };

        if (cacheFolder.EnsureLocalPathExists())
        {
            CacheFolders.Add(assetType, cacheFolder);
        }
        else
        {
            Debug.Log(cacheFolder.ErrorMessage);
        }

    }

    public CacheFolder GetCacheFolder(AssetType assetType)
    {
        // Throws KeyNotFoundException for a type that was not added, such as one whose directory
        // creation failed.
        return CacheFolders[assetType];
    }
}
