/*
 * Loads and saves the game's data through a shared IDataLoader. Core definition files are read
 * from a caller-supplied base path into public properties, adventures are gathered from the
 * streaming and persistent adventure folders, and characters, store data and the user profile are
 * read from and written to the persistent area. Each load builds a fresh Lua loader around
 * DataLoader and LuaObjectToStringMapping from the base class, joins a folder and file name into a
 * path, and hands the path over. Character files are named after the character's Guid, which ties
 * Save, Delete and the default-character copies to one naming scheme. The save and delete methods
 * catch exceptions and return false instead of throwing.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.AdventureSignals;
using System;

namespace NortaTec.Adventures.Data.DataPersistance
{
    public class DataPersistanceSystem : BaseDataPeristanceSystem, IDataPersistanceSystem
    {
        /// <summary>
        /// Folder names passed to EnsureStreamingFolderExists or EnsurePersistantFolderExists,
        /// whose returned paths are the roots for adventures, characters, shipped default
        /// characters and user profiles.
        /// </summary>
        private const string AdventureFolderName = "Adventures";
        private const string CharacterFolderName = "Characters";
        private const string DefaultCharacterFolderName = "DefaultCharacters";
        private const string UserProfileFolderName = "UserProfiles";

        // Core Configuration Files
        private const string IpConfigFileName = "IpConfiguration.lua";
        private const string StyleConfigFileName = "StyleConfiguration.lua";
        private const string MerchantFileName = "Merchant.lua";
        private const string StoreDataFileName = "StoreData.lua";

        // Game Data Files
        private const string CharacterRacesFileName = "CharacterRaces.lua";
        private const string CharacterTypesFileName = "CharacterTypes.lua";
        private const string GenedersFileName = "Genders.lua";
        private const string HeroPortaitDefinitionsFileName = "HeroPortraits.lua";
        private const string LookupTableFileName = "LookupTables.lua";
        private const string GlobalAchievementsFileName = "GlobalAchievements.lua";
        private const string UserProfileFileName = "UserProfile.lua"; 


        /// <summary>
        /// These stay null until LoadIpConfiguration or LoadCoreData assigns them.
        /// </summary>
        public IpConfiguration CurrentIpConfiguration { get; private set; }
        public StyleConfiguration StyleConfig { get; private set; }
        public IList<CharacterRace> AvailableCharacterRaces { get; private set; }
        public IList<CharacterType> AvailableCharacterTypes { get; private set; }
        public IList<Gender> AvailableGenders { get; private set; }
        public IList<HeroPortraitDefinition> AvailableHeroPortraitDefinitions { get; private set; }
        /// <summary>
        /// Keyed by each table's Name, as built in LoadCoreData.
        /// </summary>
        public IDictionary<string, RollLookupTable> LookupTables { get; private set; }

        public DataPersistanceSystem(BaseDataPeristanceConfig config, IDataLoader dataLoader) 
            : base(config, dataLoader)
        {
        }

        /// <summary>
        /// Style is loaded first, which also dispatches StylesLoaded, then types, races, genders,
        /// portraits and lookup tables, each from a fixed file name under basePath. IP
        /// configuration is not part of this call; LoadIpConfiguration takes a full file path
        /// instead.
        /// </summary>
        public void LoadCoreData(string basePath)
        {
            LoadStyleConfiguration(basePath);
            AvailableCharacterTypes = LoadCharacterTypes(basePath);
            AvailableCharacterRaces = LoadCharacterRaces(basePath);
            AvailableGenders = LoadGenders(basePath);
            AvailableHeroPortraitDefinitions = LoadHeroPortraitDefinitions(basePath);

            // The key selector returns each table's Name, so LookupTables is searched by table
            // name; "rollLookup" is the identifier handed to the base-class reader.
            LookupTables = LoadExplicitDictionary<string, RollLookupTable>("rollLookup", (t) => { return t.Name; }, Path.Combine(basePath, LookupTableFileName));
        }

        public IpConfiguration LoadIpConfiguration(string path)
        {
            CurrentIpConfiguration = LoadExplicitItem<IpConfiguration>("ipconfiguration", path);
            // Copies values into static members of AdventureObject and Character, so all objects
            // of those types see the newly loaded configuration; this must run before code that
            // reads those statics. The attribute groups named PrimaryAttributes and AddsAttributes
            // are expected to exist.
            AdventureObject.PrimeAttributeKeys = CurrentIpConfiguration.AdventureAttributeGroups["PrimaryAttributes"].ToArray();
            AdventureObject.AddsAttributeKeys = CurrentIpConfiguration.AdventureAttributeGroups["AddsAttributes"].ToArray();
            AdventureObject.AddsOverValue = CurrentIpConfiguration.AddsOverValue;
            Character.LevelToAPTable = CurrentIpConfiguration.LevelToAPTable;
            return CurrentIpConfiguration;
        }

        /// <summary>
        /// The signal is dispatched only after StyleConfig is assigned, so listeners can read
        /// either the argument or the property.
        /// </summary>
        public void LoadStyleConfiguration(string basePath)
        {
            var filePath = Path.Combine(basePath, StyleConfigFileName);
            var loader = new LuaStyleConfigurationLoader(DataLoader, LuaObjectToStringMapping);
            StyleConfig = loader.Load(filePath);
            StyleSignals.StylesLoaded.Dispatch(StyleConfig);
        }

        /// <summary>
        /// Each of these helpers builds a new loader per call and returns its list; LoadCoreData
        /// stores the result in the matching property.
        /// </summary>
        private IList<CharacterType> LoadCharacterTypes(string basePath)
        {
            var filePath = Path.Combine(basePath, CharacterTypesFileName);
            var loader = new LuaCharacterTypesLoader(DataLoader, LuaObjectToStringMapping);
            return loader.Load(filePath);
        }

        private IList<CharacterRace> LoadCharacterRaces(string basePath)
        {
            var filePath = Path.Combine(basePath, CharacterRacesFileName);
            var loader = new LuaCharacterRacesLoader(DataLoader, LuaObjectToStringMapping);
            return loader.Load(filePath);
        }

        private IList<Gender> LoadGenders(string basePath)
        {
            var filePath = Path.Combine(basePath, GenedersFileName);
            var loader = new LuaGenderLoader(DataLoader, LuaObjectToStringMapping);
            return loader.Load(filePath);
        }

        private IList<HeroPortraitDefinition> LoadHeroPortraitDefinitions(string basePath)
        {
            var filePath = Path.Combine(basePath, HeroPortaitDefinitionsFileName);
            var loader = new LuaHeroPortaitDefinitionLoader(DataLoader, LuaObjectToStringMapping);
            return loader.Load(filePath);
        }

        /// <summary>
        /// Streaming adventures are added before persistent ones and nothing is de-duplicated, so
        /// an adventure present in both folders appears twice.
        /// </summary>
        public IList<Adventure> LoadAllAdventures()
        {
            var adventures = new List<Adventure>();

            adventures.AddRange(LoadAllAdventuresFromPath(EnsureStreamingFolderExists(AdventureFolderName)));
            adventures.AddRange(LoadAllAdventuresFromPath(EnsurePersistantFolderExists(AdventureFolderName)));

            return adventures;
        }

        /// <summary>
        /// Reads the persistent adventure folder only, leaving out the streaming one.
        /// </summary>
        public IList<Adventure> LoadPreviewAdventures()
        {
            return LoadAllAdventuresFromPath(EnsurePersistantFolderExists(AdventureFolderName));
        }

        public Adventure LoadAdventure(string path)
        {
            var loader = new LuaAdventureLoader(DataLoader, LuaObjectToStringMapping);
            return loader.LoadAdventure(path);
        }

        /// <summary>
        /// One loader is reused for every .lua file listed by DataLoader; files whose load yields
        /// null are skipped instead of failing the whole list.
        /// </summary>
        private IList<Adventure> LoadAllAdventuresFromPath(string path)
        {
            var adventures = new List<Adventure>();

            var fileList = DataLoader.GetFileList(path, ".lua");
            var loader = new LuaAdventureLoader(DataLoader, LuaObjectToStringMapping);
            foreach (var file in fileList)
            {
                var adventure = loader.LoadAdventure(file);
                if (adventure != null)
                {
                    adventures.Add(adventure);
                }
            }

            return adventures;
        }
                

        /// <summary>
        /// The search path joins Config.StreamingDataPath and path with a forward slash, so path is
        /// relative to the streaming data root; this loader gets no object-to-string mapping. Null
        /// results are skipped.
        /// </summary>
        public IList<BardScript> LoadBardScriptsInPath(string path)
        {
            var bardScripts = new List<BardScript>();
            var searchPath = string.Format("{0}/{1}", Config.StreamingDataPath, path);
            var fileList = DataLoader.GetFileList(searchPath, ".lua");
            var loader = new LuaBardScriptLoader(DataLoader);
            foreach (var file in fileList)
            {
                var bardScript = loader.LoadBardScript(file);
                if (bardScript != null)
                {
                    bardScripts.Add(bardScript);
                }
            }

            return bardScripts;
        }


        // This will grab all of the default charcters and verify if they are in the character
        // folder, if not it will load the default and save it to the character folder
        public void VerifyIpDefaultCharacters(string cachePath)
        {
            // Presence is judged by file name only, while copies are written as the character's
            // Guid plus .lua, so a default file is skipped only when a character file with exactly
            // its name already exists. Any exception is printed and swallowed, keeping whatever
            // copies were already made.
            try
            {
                var defaultPath = cachePath;
                var characterPath = EnsurePersistantFolderExists(CharacterFolderName);

                // Load Default Files
                var defaultFiles = DataLoader.GetFileList(defaultPath, ".lua");

                // Load Character Files
                var characters = new List<string>();
                // Only bare file names are kept so they compare against the default files' names
                // regardless of folder.
                var characterFiles = DataLoader.GetFileList(characterPath, ".lua").ToList();
                foreach (var characterFile in characterFiles)
                {
                    characters.Add(Path.GetFileName(characterFile));
                }

                var loader = new LuaCharacterLoader(DataLoader, LuaObjectToStringMapping);
                foreach (var defaultFile in defaultFiles)
                {
                    if (!characters.Contains(Path.GetFileName(defaultFile)))
                    {
                        var origCharacter = loader.Load(defaultFile);
                        if (origCharacter != null)
                        {
                            loader.Save(origCharacter, Path.Combine(characterPath, origCharacter.Guid + ".lua"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }


        /// <summary>
        /// Lists files with Directory.GetFiles rather than DataLoader.GetFileList, but reads each
        /// through the loader; null loads are dropped and exceptions reach the caller.
        /// </summary>
        public List<Character> LoadAllCharacters()
        {
            var characters = new List<Character>();
            var characterPath = EnsurePersistantFolderExists(CharacterFolderName);

            var files = Directory.GetFiles(characterPath, "*.lua");
            var loader = new LuaCharacterLoader(DataLoader, LuaObjectToStringMapping);
            foreach (var file in files)
            {
                var newChar = loader.Load(file);
                if(newChar != null)
                {
                    characters.Add(newChar);
                }
            }

            return characters;
        }
        
        /// <summary>
        /// Loads each default character from the streaming folder and saves it under its Guid in
        /// the persistent character folder, whether or not it is already there. Returns true only
        /// if the whole loop finishes; an exception after some saves keeps those copies and returns
        /// false.
        /// </summary>
        public bool CopyOverDefaultCharacters()
        {
            try
            {
                var defaultPath = EnsureStreamingFolderExists(DefaultCharacterFolderName);
                var characterPath = EnsurePersistantFolderExists(CharacterFolderName);

                // Load Default Files
                var defaultFiles = DataLoader.GetFileList(defaultPath, ".lua");
                var loader = new LuaCharacterLoader(DataLoader, LuaObjectToStringMapping);

                // For each Default Character, save to the Character data folder
                foreach (var defaultFile in defaultFiles)
                {
                    var origCharacter = loader.Load(defaultFile);
                    if (origCharacter != null)
                    {
                        loader.Save(origCharacter, Path.Combine(characterPath, origCharacter.Guid + ".lua"));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }

            return false;
        }

        public Merchant LoadMerchant()
        {
            // Merchant data comes through LoadItem from the core folder, while store data uses the
            // persistent variant, matching where Save(StoreData) writes it.
            return LoadItem<Merchant>("merchant", Config.CoreFolderName, MerchantFileName);
        }

        public StoreData LoadStoreData()
        {
            return LoadPersistantItem<StoreData>("storeData", Config.CoreFolderName, StoreDataFileName);
        }
        
        public bool Save(StoreData storeData)
        {
            try
            {
                // Uses the same identifier, folder and file name that LoadStoreData reads, so the
                // next load reads this file.
                SavePersistantItem("storeData", storeData, Config.CoreFolderName, StoreDataFileName);
                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return false;
        }


        public bool Save(Character character)
        {
            try
            {
                var characterPath = EnsurePersistantFolderExists(CharacterFolderName);
                // The Guid-based name is the one Delete(Character) and the default-character
                // copies use, so a character with an existing Guid targets its existing file.
                var path = Path.Combine(characterPath, character.Guid + ".lua");

                var loader = new LuaCharacterLoader(DataLoader, LuaObjectToStringMapping);
                loader.Save(character, path);

                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return false;
        }

        public bool Delete(Character character)
        {
            try
            {
                var characterPath = EnsurePersistantFolderExists(CharacterFolderName);
                var path = Path.Combine(characterPath, character.Guid + ".lua");

                // File.Delete does not throw when the file is absent, so deleting an unsaved
                // character still returns true; other exceptions are swallowed silently and give
                // false.
                File.Delete(path);

                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Removes every .lua file in the character folder, then, if asked, returns the result of
        /// CopyOverDefaultCharacters. A failure part way through the deletions returns false with
        /// the remaining files left in place.
        /// </summary>
        public bool ResetAllCharacters(bool addDefaultCharacters)
        {
            try
            {
                var characterPath = EnsurePersistantFolderExists(CharacterFolderName);

                // Delete each file
                var characterFiles = Directory.GetFiles(characterPath, "*.lua");
                foreach (var characterFile in characterFiles)
                {
                    File.Delete(characterFile);
                }

                // Add Default characters
                if (addDefaultCharacters)
                {
                    return CopyOverDefaultCharacters();
                }

                return true;
            }
            catch
            {
            }
            return false;
        }



        public UserProfile LoadUserProfile()
        {
            try
            {
                // There is one fixed profile file; any exception is printed and becomes a null
                // result, so callers must handle null.
                var profilePath = EnsurePersistantFolderExists(UserProfileFolderName);
                var path = Path.Combine(profilePath, UserProfileFileName);

                var loader = new LuaUserProfileLoader(DataLoader, LuaObjectToStringMapping);
                return loader.Load(path);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return null;
        }

        public bool Save(UserProfile userProfile)
        {
            try
            {
                // Targets the same fixed file that LoadUserProfile reads.
                var profilePath = EnsurePersistantFolderExists(UserProfileFolderName);
                var path = Path.Combine(profilePath, UserProfileFileName);

                var loader = new LuaUserProfileLoader(DataLoader, LuaObjectToStringMapping);
                loader.Save(userProfile, path);

                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
            return false;
        }

        public bool Delete(UserProfile userProfile)
        {
            try
            {
                // The path comes from the folder and file constants alone; as with characters, a
                // missing file still yields true.
                var profilePath = EnsurePersistantFolderExists(UserProfileFolderName);
                var path = Path.Combine(profilePath, UserProfileFileName);

                File.Delete(path);

                return true;
            }
            catch
            {
            }
            return false;
        }

        public IList<Achievement> LoadGlobalAchievements()
        {
            // Read from the core folder in the streaming area with no exception handling, so read
            // failures reach the caller.
            var filePath = Path.Combine(EnsureStreamingFolderExists(Config.CoreFolderName), GlobalAchievementsFileName);
            var loader = new LuaGlobalAchievementsLoader(DataLoader, LuaObjectToStringMapping);
            return loader.Load(filePath);
        }
    }
}
