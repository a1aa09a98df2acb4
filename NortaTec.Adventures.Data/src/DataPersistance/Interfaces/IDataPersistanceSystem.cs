/*
 * Loads and stores game data on top of the base data paths. It covers the current IpConfiguration,
 * core definitions and lookup tables, adventures and bard scripts, characters and their defaults,
 * the merchant, store data, the user profile and global achievements. Save and Delete are
 * overloaded by the type they store.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.DataPersistance.Interfaces {
	public interface IDataPersistanceSystem : IBaseDataPersistanceSystem {
		IpConfiguration CurrentIpConfiguration { get; }
		IDictionary<string, AdventureAttributeDefinition> AttributeDefinitions { get; }
		IList<CharacterRace> AvailableCharacterRaces { get; }
		IList<CharacterType> AvailableCharacterTypes { get; }
		IList<Gender> AvailableGenders { get; }
		IList<HeroPortraitDefinition> AvailableHeroPortraitDefinitions { get; }
		IDictionary<string, RollLookupTable> LookupTables { get; }

		IpConfiguration LoadIpConfiguration(string fullpath);
		void LoadCoreData(string basePath);
		IList<Adventure> LoadAllAdventures();
		IList<Adventure> LoadPreviewAdventures();
		Adventure LoadAdventure(string path);
		IList<BardScript> LoadBardScriptsInPath(string path);
		void VerifyIpDefaultCharacters(string cachePath);
		List<Character> LoadAllCharacters();
		bool CopyOverDefaultCharacters();
		bool Save(Character character);
		bool Delete(Character character);
		/// <summary>
		/// The flag chooses whether default characters are added back after the reset.
		/// </summary>
		bool ResetAllCharacters(bool addDefaultCharacters);
		Merchant LoadMerchant();
		StoreData LoadStoreData();
		bool Save(StoreData storeData);
		UserProfile LoadUserProfile();
		bool Save(UserProfile userProfile);
		bool Delete(UserProfile userProfile);
		IList<Achievement> LoadGlobalAchievements();
	}
}
