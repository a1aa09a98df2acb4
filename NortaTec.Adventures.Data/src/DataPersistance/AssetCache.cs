/*
 * Builds and caches groups of assets to keep locally, each group stored under a tag. Groups for
 * the same IP share one IpAssetIndex, so they see the same asset entries. One overload fills an
 * IP's group with a fixed set of metadata scripts, its default characters and its sound banks.
 * Another fills an adventure's group with the adventure's "ip:" images and its extra sound banks.
 * Calling either overload again reuses the cached group and calls AddAsset on it again.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Data.DataPersistance
{
	/// <summary>
	/// Keeps one asset index per IP and the asset groups built over them, by key.
	/// </summary>
	public class AssetCache : IAssetCache
	{
		/// <summary>
		/// These seven script names are added to every IP group as MetaData.
		/// </summary>
		static readonly string[] MetaDataFileNames =
		{
			"IpConfiguration.lua", "StyleConfiguration.lua", "CharacterTypes.lua", "CharacterRaces.lua",
			"Genders.lua", "HeroPortraits.lua", "LookupTables.lua"
		};

		readonly Dictionary<string, IpAssetIndex> m_ipIndexes = new Dictionary<string, IpAssetIndex>();
		readonly Dictionary<string, CacheAssetGroup> m_assetGroups = new Dictionary<string, CacheAssetGroup>();

		/// <summary>
		/// There is nothing to set up; it returns this so calls can be chained.
		/// </summary>
		public IAssetCache Intialize()
		{
			return this;
		}

		public CacheAssetGroup GetOrAddAssetGroup(string key, string ipId)
		{
			CacheAssetGroup assetGroup;
			// The first call for a key fixes the group's IpId. A later call with the same key but
			// another ipId returns the existing group unchanged.
			if (!m_assetGroups.TryGetValue(key, out assetGroup))
			{
				assetGroup = new CacheAssetGroup(GetOrAddIpIndex(ipId)) { IpId = ipId, GroupTag = key };
				m_assetGroups.Add(key, assetGroup);
			}

			return assetGroup;
		}

		/// <summary>
		/// The IP's metadata files, default characters and required sound banks.
		/// </summary>
		public CacheAssetGroup GetOrAddAssetGroup(IpConfiguration ipConfiguration)
		{
			// The IP's own id serves as both the group key and the IP.
			var assetGroup = GetOrAddAssetGroup(ipConfiguration.IpId, ipConfiguration.IpId);

			foreach (var fileName in MetaDataFileNames)
			{
				assetGroup.AddAsset(fileName, AssetType.MetaData);
			}
			// A missing list counts as empty. A character id "hero" adds the asset "hero.lua".
			foreach (var characterId in ipConfiguration.DefaultCharacterIds ?? new List<string>())
			{
				assetGroup.AddAsset(characterId + ".lua", AssetType.DefaultCharacter);
			}
			foreach (var soundBank in ipConfiguration.RequiredSoundBanks ?? new List<string>())
			{
				assetGroup.AddAsset(soundBank, AssetType.SoundBank);
			}

			return assetGroup;
		}

		/// <summary>
		/// The adventure's "ip:" images and its additional sound banks; null without an adventure.
		/// </summary>
		public CacheAssetGroup GetOrAddAssetGroup(Adventure adventure)
		{
			if (adventure == null)
			{
				return null;
			}

			// The "adventure-" prefix keeps adventure keys apart from the bare IP ids used as keys
			// for IP groups.
			var assetGroup = GetOrAddAssetGroup("adventure-" + adventure.Id, adventure.IpId);
			// Cover and title images are gathered together with the room images; null paths are
			// filtered out below.
			var imagePaths = new List<string> { adventure.CoverImage, adventure.TitleImage };

			foreach (var room in adventure.Rooms != null ? adventure.Rooms.Values : new List<Room>())
			{
				imagePaths.Add(room.ImagePath);
				imagePaths.Add(room.VisitedImagePath);
				room.Items.ForEach(t => imagePaths.Add(t.ImagePath));
			}
			foreach (var imagePath in imagePaths)
			{
				// Only paths starting with "ip:" are added; any other path is skipped.
				if (imagePath != null && imagePath.StartsWith("ip:"))
				{
					assetGroup.AddAsset(imagePath, AssetType.Image);
				}
			}
			foreach (var soundBank in adventure.AdditionalSoundBanks ?? new List<string>())
			{
				assetGroup.AddAsset(soundBank, AssetType.SoundBank);
			}

			return assetGroup;
		}

		public IpAssetIndex GetOrAddIpIndex(string ipId)
		{
			IpAssetIndex ipAssetIndex;
			if (!m_ipIndexes.TryGetValue(ipId, out ipAssetIndex))
			{
				ipAssetIndex = new IpAssetIndex(ipId);
				m_ipIndexes.Add(ipId, ipAssetIndex);
			}

			return ipAssetIndex;
		}

		public void UpdateAssets(CacheAssetGroup result)
		{
			result.UpdateAssets(null);
		}
	}
}
