using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;

namespace NortaTec.Adventures.Data.AdventureModels
{
    /// <summary>
    /// Represents an adventure in Syvotor. An adventure encaptulates the entire experience of playing
    /// a situation in the game.
    /// </summary>
    public class Adventure
    {
        /// <summary>
        /// Is this adventure shown to the player
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Specified the order in which this adventure will be displayed in the player's adventures collection
        /// </summary>
        public int DisplayIndex { get; set; }

        /// <summary>
        /// The unique assigned id of this adventure. This value never changed.
        /// It is used to direct gems to this world
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The IP id of this adventure
        /// </summary>
        public string IpId { get; set; }

        /// <summary>
        /// The name of this adventure as seen by the player 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The description of this adventure
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The string path to this adventure's cover image
        /// </summary>
        public string CoverImage { get; set; }

        /// <summary>
        /// The string path to this adventure's title image
        /// </summary>
        public string TitleImage { get; set; }

        /// <summary>
        /// The top note, displayed before a play starts
        /// </summary>
        public string TopNote { get; set; }

        /// <summary>
        /// Additional description, displayed before a play starts
        /// </summary>
        public string AdditionalDescription { get; set; }

        /// <summary>
        /// Additional header, displayed before a play starts
        /// </summary>
        public string AdditionalHeader { get; set; }

        /// <summary>
        /// Additional info, displayed before a play starts
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Folder path for bards
        /// </summary>
        public string BardsFolderPath { get; set; }

        /// <summary>
        /// Author data
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Music State Key
        /// </summary>
        public string SoundStateKey { get; set; }

        /// <summary>
        /// Will be initialized by nortatec.dll when all game data is loaded
        /// </summary>
        public List<string> AdditionalSoundBanks { get; set; }

        /// <summary>
        /// Source file time stamp is used to check for file updates
        /// </summary>
        public System.DateTime SourceFileTimeStamp { get; set; }

        /// <summary>
        /// Globals for all scripts in this adventure
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public AdventureObject Global { get; set; }

        /// <summary>
        /// Core metadata about the adventure
        /// </summary>
        public AdventureObject CreatorSettings { get; set; }

        /// <summary>
        /// The collection of rooms in this adventure
        /// The collection is keyed by the cannoical room name
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public IDictionary<string, Room> Rooms { get; set; }

        /// <summary>
        /// The item generator definitions for this situation (such as event loot or browser items)
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public IDictionary<string, ItemGeneratorDefinition> ItemGeneratorDefinitions { get; set; }

        /// <summary>
        /// Adventure Roll Loookup Tables
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember()]
        public IDictionary<string, IRollLookupTable> LookupTables { get; set; }

        public Dictionary<string, string> Tags { get; set; }

        public List<Achievement> Achievements { get; set; }

        public Adventure()
        {
            CreatorSettings = new AdventureObject();
        }

        public void Initialize()
        {
            if(Global != null)
            {
                Global.Initialize();
            }

            if(CreatorSettings != null)
            {
                CreatorSettings.Initialize();
            }

            if(Rooms != null)
            {
                foreach(var room in Rooms.Values)
                {
                    room.Initialize();
                }
            }
        }

        public Adventure Clone()
        {
            return new Adventure
            {
                IsLocked = IsLocked,
                DisplayIndex = DisplayIndex,
                Id = Id + "_clone",
                IpId = IpId,
                Name = Name + "(clone)",
                Description = Description,
                CoverImage = CoverImage,
                TitleImage = TitleImage,
                TopNote = TopNote,
                AdditionalDescription = AdditionalDescription,
                AdditionalHeader = AdditionalHeader,
                AdditionalInfo = AdditionalInfo,
                Author = Author,
                SoundStateKey = SoundStateKey,
                AdditionalSoundBanks = AdditionalSoundBanks != null ? AdditionalSoundBanks.ToList() : new List<string>(),
                BardsFolderPath = BardsFolderPath,
                Global = Global != null ? Global.Clone() : new AdventureObject(),
                CreatorSettings = CreatorSettings != null ?CreatorSettings.Clone() : new AdventureObject(),
                Rooms = Rooms != null ? Rooms.ToDictionary(t => t.Key, t => t.Value.CloneRoom()) : new Dictionary<string, Room>(),
                ItemGeneratorDefinitions = ItemGeneratorDefinitions != null ? ItemGeneratorDefinitions.ToDictionary(t => t.Key, t => t.Value) : new Dictionary<string, ItemGeneratorDefinition>(),
                LookupTables = LookupTables != null ? LookupTables.ToDictionary(t => t.Key, t => t.Value) : new Dictionary<string, IRollLookupTable>(),
                Tags = Tags != null ? Tags.ToDictionary(t => t.Key, t => t.Value) : new Dictionary<string, string>(),
                Achievements = Achievements != null ? Achievements.Select(t => t.Clone()).ToList() : new List<Achievement>(),
            };
        }

        private void CreateWanderingMonsterTableItemGenerator(Adventure clone)
        {
            var  itemGeneratorDef = new ItemGeneratorDefinition();
            itemGeneratorDef.Name = "Monster";
            itemGeneratorDef.NothingText = "You found nothing yo";
            itemGeneratorDef.SingleItemListHeader = "Here is your opponent...";
            itemGeneratorDef.MultipleItemListHeader = "Here are your opponents...";
            itemGeneratorDef.ContinueText = "Begin your combat";
            itemGeneratorDef.DefaultEventGroup = "Main";

            var events = new List<AdventureEvent>();

            var diceRollEvent = new NortaTec.Adventures.Data.AdventureEvents.DiceRollEvent();
            diceRollEvent.Id = 1;
            diceRollEvent.Name = "Roll the dice";
            diceRollEvent.RollConfiguration = new RollConfiguration();
            diceRollEvent.RollConfiguration.NumberOfDie = 2;
            diceRollEvent.RollConfiguration.DieType = AdventureEnums.DieType.D6;
            diceRollEvent.RollConfiguration.RollType = AdventureEnums.RollType.Standard;
            diceRollEvent.Target = "Generator";
            diceRollEvent.Attribute = "MonsterId";
            diceRollEvent.NextEventId = 3;
            events.Add(diceRollEvent);

            var lookupEvent = new NortaTec.Adventures.Data.AdventureEvents.SetTagFromLookupEvent();
            lookupEvent.Id = 3;
            lookupEvent.Lookup = "MonsterLookup";
            lookupEvent.Target = "Generator";
            lookupEvent.Key = "MonsterName";
            lookupEvent.LookupKeyTarget = "Generator";
            lookupEvent.LookupKeyAttribute = "MonsterId";
            lookupEvent.NextEventId = 4;
            events.Add(lookupEvent);

            var acquireItemEvent = new NortaTec.Adventures.Data.AdventureEvents.AquireItemEvent();
            acquireItemEvent.Id = 4;
            acquireItemEvent.From = "Generator";
            acquireItemEvent.Target = "Generated";
            acquireItemEvent.ItemNameTarget = "Generator";
            acquireItemEvent.ItemNameKey = "MonsterName";
            acquireItemEvent.Copy = true;
            acquireItemEvent.NextEventId = 5;
            events.Add(acquireItemEvent);

            var completeEvent = new NortaTec.Adventures.Data.AdventureEvents.CompleteEventGroupEvent();
            completeEvent.Id = 5;
            events.Add(completeEvent);

            itemGeneratorDef.EventGroups = new Dictionary<string, AdventureEventGroup>();
            AdventureEventGroup mainEventGroup = new AdventureEventGroup(events);
            itemGeneratorDef.EventGroups.Add("main", mainEventGroup);
            
            itemGeneratorDef.RollLookupTables = new Dictionary<string, IRollLookupTable>();
            var  rollStringLookupTable = new RollStringLookupTable();
            rollStringLookupTable.Name = "MonsterLookup";
            rollStringLookupTable.Description = "Monster Lookup Table";
            rollStringLookupTable.Values = new Dictionary<System.Int32, System.String>();
            rollStringLookupTable.Values.Add(2, "blank");
            rollStringLookupTable.Values.Add(3, "blank");
            rollStringLookupTable.Values.Add(4, "blank");
            rollStringLookupTable.Values.Add(5, "blank");
            rollStringLookupTable.Values.Add(6, "blank");
            rollStringLookupTable.Values.Add(7, "blank");
            rollStringLookupTable.Values.Add(8, "blank");
            rollStringLookupTable.Values.Add(9, "blank");
            rollStringLookupTable.Values.Add(10, "blank");
            rollStringLookupTable.Values.Add(11, "blank");
            rollStringLookupTable.Values.Add(12, "blank");
            itemGeneratorDef.RollLookupTables.Add("rollStringLookup", rollStringLookupTable);

            clone.ItemGeneratorDefinitions.Add("itemGenerator", itemGeneratorDef);
        }
    }
}
