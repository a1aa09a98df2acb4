/*
 * Builds per-ip container and table names. Storage names are the lowercased ip id, a hyphen and
 * the name; index names are the uppercased ip id with the name appended directly. For ipId "Ab",
 * CreatorAdventureStorage gives "ab-creatoradventures" and CreatorAdventureIndex gives
 * "ABcreatoradventureindex". Items and monsters have index names only.
 */
namespace NortaTec.Adventures.Data.CloudDataManagement.Utils
{
	public static class CloudDataPathHelpers
	{
		const string CreatorAdventuresName = "creatoradventures";
		const string CreatorAdventuresIndexName = "creatoradventureindex";
		const string PlayerAdventuresName = "playeradventures";
		const string PlayerAdventuresIndexName = "playeradventureindex";
		const string ImagesName = "images";
		const string ImageIndexName = "imageindex";
		const string ItemIndexName = "itemindex";
		const string MonsterIndexName = "monsterindex";

		public static string CreatorAdventureStorage(string ipId)
		{
			return IpStorageFormat(ipId, CreatorAdventuresName);
		}

		public static string CreatorAdventureIndex(string ipId)
		{
			return IpIndexFormat(ipId, CreatorAdventuresIndexName);
		}

		public static string PlayerAdventureStorage(string ipId)
		{
			return IpStorageFormat(ipId, PlayerAdventuresName);
		}

		public static string PlayerAdventureIndex(string ipId)
		{
			return IpIndexFormat(ipId, PlayerAdventuresIndexName);
		}

		public static string ImageStorage(string ipId)
		{
			return IpStorageFormat(ipId, ImagesName);
		}

		public static string ImageIndex(string ipId)
		{
			return IpIndexFormat(ipId, ImageIndexName);
		}

		public static string ItemIndex(string ipId)
		{
			return IpIndexFormat(ipId, ItemIndexName);
		}

		public static string MonsterIndex(string ipId)
		{
			return IpIndexFormat(ipId, MonsterIndexName);
		}

		static string IpStorageFormat(string ipId, string pathName)
		{
			// ToLower uses the current culture, and a null ipId throws NullReferenceException.
			return string.Format("{0}-{1}", ipId.ToLower(), pathName);
		}

		static string IpIndexFormat(string ipId, string pathName)
		{
			// No separator is used: the uppercase prefix runs straight into the lowercase name.
			return string.Format("{0}{1}", ipId.ToUpper(), pathName);
		}
}
}
