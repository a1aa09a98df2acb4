/*
 * Loads and saves game data as Lua-described files under two roots taken from a config object: a
 * streaming path and a persistent path. The constructor builds a Lua object-to-string mapping and
 * registers the model, event, achievement and criteria types under Lua names. It then loads the
 * attribute definitions from the core folder and publishes them to the static
 * AdventureObject.AttributeDefinitions. Subclasses call the protected Load and Save helpers. Each
 * helper resolves a folder under the chosen root, creates it when it is a local path, and hands
 * the full path, the shared DataLoader and usually the mapping to a Lua loader class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Data.DataPersistance
{
	/// <summary>
	/// Plain settings holder. The two path fields have no default and go straight into
	/// Path.Combine. CoreFolderName and AttributeDefinitionFileName locate the attribute
	/// definitions under the streaming path.
	/// </summary>
	public class BaseDataPeristanceConfig
	{
		public string ApplicationVersion;
		public string StreamingDataPath;
		public string PersistantDataPath;
		public string CoreFolderName = "Core";
		public string AttributeDefinitionFileName = "AdventureAttributes.lua";
	}


	public abstract class BaseDataPeristanceSystem
	{
		/// <summary>
		/// Assigned once, in the constructor through LoadCoreData. The same reference is also
		/// stored in the static AdventureObject.AttributeDefinitions.
		/// </summary>
		public IDictionary<string, AdventureAttributeDefinition> AttributeDefinitions { get; private set;}
		public string ApplicationVersion { get { return Config.ApplicationVersion; }}
		public string PersistanceDataPath { get { return Config.PersistantDataPath; }}
		public string StreamingDataPath { get { return Config.StreamingDataPath; }}

		protected readonly BaseDataPeristanceConfig Config;
		protected readonly IDataLoader DataLoader;
		protected readonly IObjectToStringMapping LuaObjectToStringMapping;
		
		/// <summary>
		/// The order matters: Config, DataLoader and the registered mapping must all exist before
		/// LoadCoreData, because the attribute loader is built from them. A derived constructor
		/// body runs after this one, so core data is already loaded when subclass code starts.
		/// </summary>
		protected BaseDataPeristanceSystem(BaseDataPeristanceConfig config, IDataLoader dataLoader)
		{
			Config = config;
			DataLoader = dataLoader;

			LuaObjectToStringMapping = new LuaObjectToStringMapping();
			RegisterLuaObjectToStringMappings();

			Console.WriteLine("Streaming Data Path: " + Config.StreamingDataPath);
			Console.WriteLine("Persistant Data Path: " + Config.PersistantDataPath);

			LoadCoreData();
		}

		/// <summary>
		/// Each call pairs a type with a name string in the one mapping instance that is handed to
		/// every Lua loader created by this class.
		/// </summary>
		private void RegisterLuaObjectToStringMappings()
		{
			LuaObjectToStringMapping.RegisterType<UserProfile>("userProfile");			
			LuaObjectToStringMapping.RegisterType<StyleConfiguration>("styleconfiguration");
			LuaObjectToStringMapping.RegisterType<Character>("character");
			LuaObjectToStringMapping.RegisterType<CharacterRace>("characterRace");
			LuaObjectToStringMapping.RegisterType<CharacterType>("characterType");	
			LuaObjectToStringMapping.RegisterType<HeroPortraitDefinition>("heroPortrait");	
			LuaObjectToStringMapping.RegisterType<Gender>("gender");	
			
			LuaObjectToStringMapping.RegisterType<Adventure>("adventure");
			LuaObjectToStringMapping.RegisterType<Room>("room");							
			LuaObjectToStringMapping.RegisterType<GotoRoomEvent>("gotoRoom");	
			LuaObjectToStringMapping.RegisterType<ChoiceEvent>("choice");	
			LuaObjectToStringMapping.RegisterType<CompleteAdventureEvent>("completeAdventure");
			LuaObjectToStringMapping.RegisterType<SavingRollEvent>("savingRoll");	
			LuaObjectToStringMapping.RegisterType<ModifyAttributeEvent>("modifyAttribute");	
			LuaObjectToStringMapping.RegisterType<DisplayGroupEvent>("displayGroup");	
             LuaObjectToStringMapping.RegisterType<AquireItemEvent>("aquireItem");	
             LuaObjectToStringMapping.RegisterType<DiceRollEvent>("diceRoll");
             LuaObjectToStringMapping.RegisterType<DeadCheckEvent>("deadCheck");
		    LuaObjectToStringMapping.RegisterType<CombatEvent>("combat");		    
		    LuaObjectToStringMapping.RegisterType<GenerateItemsEvent>("generateItems");	
            LuaObjectToStringMapping.RegisterType<SetTagEvent>("setTag");
		    LuaObjectToStringMapping.RegisterType<SetTagFromLookupEvent>("setTagFromLookup");
            LuaObjectToStringMapping.RegisterType<QueryEvent>("query");
			LuaObjectToStringMapping.RegisterType<ExecuteEventGroupEvent>("executeEventGroup");
			LuaObjectToStringMapping.RegisterType<UnAcquireItemsEvent>("unaquireItem");
			LuaObjectToStringMapping.RegisterType<AchievementEvent>("achievement");
			
			LuaObjectToStringMapping.RegisterType<EventAchievment>("eventAchievement");
			LuaObjectToStringMapping.RegisterType<ItemAchievement>("itemAchievement");
			LuaObjectToStringMapping.RegisterType<AttributeAchievement>("attributeAchievement");
			LuaObjectToStringMapping.RegisterType<Monster>("monster");


			// The criteria types are registered under names ending in "Result", not "Criteria".
			LuaObjectToStringMapping.RegisterType<SingleCriteria>("singleResult");
			LuaObjectToStringMapping.RegisterType<RangeCriteria>("rangeResult");
			LuaObjectToStringMapping.RegisterType<GreaterThanCriteria>("greaterThanResult");
			LuaObjectToStringMapping.RegisterType<LessThanCriteria>("lessThanResult");
			LuaObjectToStringMapping.RegisterType<GreaterThanOrEqualCriteria>("greaterThanOrEqualResult");
			LuaObjectToStringMapping.RegisterType<LessThanOrEqualCriteria>("lessThanOrEqualResult");
		}

		private void LoadCoreData()
		{
			Console.WriteLine("Loading Core Data for BaseDataPersistanceSystem");

			AttributeDefinitions = LoadAttributeDefinitions();

			// This is a static assignment, so when several systems are constructed, the last one's
			// definitions are what AdventureObject sees.
			AdventureObject.AttributeDefinitions = AttributeDefinitions;
		}

		/// <summary>
		/// Always reads from the streaming root. For example, with StreamingDataPath "/data" and
		/// the default config, the path is "/data/Core/AdventureAttributes.lua". The Core folder is
		/// created first if it is missing and is not a URL.
		/// </summary>
		protected IDictionary<string , AdventureAttributeDefinition> LoadAttributeDefinitions()
		{
			var fullPath = Path.Combine(EnsureStreamingFolderExists(Config.CoreFolderName), Config.AttributeDefinitionFileName);
			var attributeDefinitionLoader = new LuaAttributeDefinitionLoader(DataLoader, LuaObjectToStringMapping);

			return attributeDefinitionLoader.Load(fullPath);
		}
		
		/// <summary>
		/// usePersistantData picks the root. The folder is ensured before the loader reads fileName
		/// from it.
		/// </summary>
		protected IList<TValue> LoadList<TValue>(string dataName, string foldername, string fileName, bool usePersistantData)
		{
		   var fullPath = Path.Combine(usePersistantData ? EnsurePersistantFolderExists(foldername) : EnsureStreamingFolderExists(foldername), fileName);
			
			return new LuaLoadItemsToList<TValue>(dataName, DataLoader, LuaObjectToStringMapping).Load(fullPath);
		}

		/// <summary>
		/// Resolves the path exactly as LoadList does, so a list saved with the same folder, file
		/// and flag lands where LoadList reads it.
		/// </summary>
		protected void SaveList<TValue>(List<TValue> items, string dataName, string foldername, string fileName, bool usePersistantData)
		{
		   var fullPath = Path.Combine(usePersistantData ? EnsurePersistantFolderExists(foldername) : EnsureStreamingFolderExists(foldername), fileName);
			
			new LuaLoadItemsToList<TValue>(dataName, DataLoader, LuaObjectToStringMapping).Save(items, fullPath);
		}
		
		/// <summary>
		/// Uses the streaming root only. keyFunction derives each entry's key from its value; the
		/// reading itself is delegated to LoadExplicitDictionary.
		/// </summary>
		protected IDictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string dataName, Func<TValue, TKey> keyFunction, string foldername, string fileName)
		{
			var fullPath = Path.Combine(EnsureStreamingFolderExists(foldername), fileName);
			return LoadExplicitDictionary(dataName, keyFunction, fullPath);
		}

		/// <summary>
		/// Takes a ready full path and does no folder resolution or creation.
		/// </summary>
		protected IDictionary<TKey, TValue> LoadExplicitDictionary<TKey, TValue>(string dataName, Func<TValue, TKey> keyFunction, string fullPath)
		{
			return new LuaLoadItemsToDictionary<TKey, TValue>(dataName, keyFunction, DataLoader, LuaObjectToStringMapping).Load(fullPath);
		}
		
		/// <summary>
		/// Builds the dictionary loader without a key function; the keys come from the dictionary
		/// passed in.
		/// </summary>
		protected void SaveDictionary<TKey, TValue>(string dataName, Dictionary<TKey, TValue> dictionary, string foldername, string fileName)
		{
			var fullPath = Path.Combine(EnsureStreamingFolderExists(foldername), fileName);

			new LuaLoadItemsToDictionary<TKey, TValue>(dataName, DataLoader, LuaObjectToStringMapping).Save(dictionary, fullPath);
		}
		
		protected T LoadItem<T>(string dataName, string foldername, string fileName)
		{
			var fullPath = Path.Combine(EnsureStreamingFolderExists(foldername), fileName);
			return LoadExplicitItem<T>(dataName, fullPath);
		}
		
		/// <summary>
		/// The item loader is built without the type mapping for loading. The save helpers pass the
		/// mapping to Save instead.
		/// </summary>
		protected T LoadExplicitItem<T>(string dataName, string fullPath)
		{
			return new LuaLoadItem<T>(dataName, DataLoader).Load(fullPath);
		}

		protected void SaveItem<T>(string dataName, T data, string foldername, string fileName)
		{
			var fullPath = Path.Combine(EnsureStreamingFolderExists(foldername), fileName);
			new LuaLoadItem<T>(dataName, DataLoader).Save(dataName, data, fullPath, LuaObjectToStringMapping);
		}
		
		/// <summary>
		/// Same as LoadItem but under the persistent root.
		/// </summary>
		protected T LoadPersistantItem<T>(string dataName, string foldername, string fileName)
		{
			var fullPath = Path.Combine(EnsurePersistantFolderExists(foldername), fileName);
			return LoadExplicitItem<T>(dataName, fullPath);
		}

		/// <summary>
		/// The persistent-root counterpart of SaveItem, and the only save helper here that is
		/// public.
		/// </summary>
		public void SavePersistantItem<T>(string dataName, T data, string foldername, string fileName)
		{
			var fullPath = Path.Combine(EnsurePersistantFolderExists(foldername), fileName);
			new LuaLoadItem<T>(dataName, DataLoader).Save(dataName, data, fullPath, LuaObjectToStringMapping);
		}
		
		/// <summary>
		/// Only checks. Unlike the Ensure helpers, it never creates the folder.
		/// </summary>
		protected bool DoesStreamingFolderExist(string folderName)
		{
			var fullPath = Path.Combine(Config.StreamingDataPath, folderName);
         return Directory.Exists(fullPath);   
      }

		protected string EnsureStreamingFolderExists(string folderName)
		{
			var fullPath = Path.Combine(Config.StreamingDataPath, folderName);            
			return EnsureFolderExists(fullPath);
		}
		
		protected string EnsurePersistantFolderExists(string folderName)
		{
			var fullPath = Path.Combine(Config.PersistantDataPath, folderName);                     
			return EnsureFolderExists(fullPath);
		}

		/// <summary>
		/// A missing local directory is created. A path containing "://" comes back unchanged with
		/// no directory check. Either way the input path is returned so callers can combine it with
		/// a file name.
		/// </summary>
		protected string EnsureFolderExists(string fullFolderPath)
		{
         // We don't need to create this if the fullpath is a URL
         if (! fullFolderPath.Contains("://") && ! Directory.Exists(fullFolderPath))
            Directory.CreateDirectory(fullFolderPath);
                    
         return fullFolderPath;
      }

	}
}
