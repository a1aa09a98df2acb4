/*
 * Checks the Lua-based persistence layer on a fresh temp folder per test. Characters round-trip
 * through save and load with or without encryption, adventures load with rooms, events and
 * criteria, adventure logs are appended and reloaded, and broken or missing files give null.
 * CreateSystem lays out a streaming folder holding the attribute definitions plus a persistent
 * folder, builds a FileSystemDataLoader and a DataPersistanceSystem over them, and registers both
 * in the static Provider. The log tests then build an AdventureLogSystem, which takes no
 * arguments. The remaining tests cover asset group verification, the split file format, room
 * cloning and event id numbering.
 */
using System;
using System.IO;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Services;
using Xunit;

namespace NortaTec.Adventures.Data.Tests
{
	public class DataPersistanceTests : IDisposable
	{
		/// <summary>
		/// Attribute definitions written into the streaming Core folder for every test; GOLD is a
		/// Float so 2.5 survives, and WEPN, EQUIP and EQUIPD are flags.
		/// </summary>
		const string Attributes = @"
defineAttribute{ Key = ""STR"", Name = ""Strength"" }
defineAttribute{ Key = ""CON"", Name = ""Constitution"" }
defineAttribute{ Key = ""DICE"", Name = ""Dice"" }
defineAttribute{ Key = ""QTY"", Name = ""Quantity"" }
defineAttribute{ Key = ""GOLD"", Name = ""Gold"", ValueType = ""Float"" }
defineAttribute{ Key = ""INVBASESIZE"", Name = ""Base Inventory"" }
defineAttribute{ Key = ""WEPN"", Name = ""Weapon"", ValueType = ""Flag"" }
defineAttribute{ Key = ""EQUIP"", Name = ""Equippable"", ValueType = ""Flag"" }
defineAttribute{ Key = ""EQUIPD"", Name = ""Equipped"", ValueType = ""Flag"" }
";

		const string CharacterGuid = "0f8fad5b-d9cb-469f-a165-70867728950e";

		/// <summary>
		/// A plain-text character whose Guid matches CharacterGuid, which is also its file name
		/// under Characters.
		/// </summary>
		const string CharacterLua = @"
character{ Guid = ""0f8fad5b-d9cb-469f-a165-70867728950e"", Name = ""Brunhild"",
  Race = { Name = ""Human"" }, Type = { Name = ""Warrior"" }, Tags = { [""Home town""] = ""Khosht"" },
  Attributes = { STR = { Value = 14 }, CON = { Value = 12 }, INVBASESIZE = { Value = 30 }, GOLD = { Value = 2.5 } },
  Items = {
    { Name = ""Broadsword"", Attributes = { WEPN = { Value = 1 }, EQUIP = { Value = 1 }, EQUIPD = { Value = 1 }, DICE = { Value = 3 } } },
    { Name = ""Rope"", Attributes = { QTY = { Value = 2 } } },
  } }
";

		/// <summary>
		/// Unique per test instance, so runs do not share files; Dispose removes the folder.
		/// </summary>
		readonly string m_root = Path.Combine(Path.GetTempPath(), "DataTests" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			if (Directory.Exists(m_root))
			{
				Directory.Delete(m_root, true);
			}
		}

		DataPersistanceSystem CreateSystem(bool encrypted)
		{
			Directory.CreateDirectory(Path.Combine(m_root, "S", "Core"));
			File.WriteAllText(Path.Combine(m_root, "S", "Core", "AdventureAttributes.lua"), Attributes);

			// AllowPlainTextRetry lets an encrypting loader still read the plain-text files these
			// tests write by hand.
			var dataLoader = new FileSystemDataLoader { EnableEncryption = encrypted, AllowPlainTextRetry = true };
			var config = new BaseDataPeristanceConfig
			{
				ApplicationVersion = "0.1_Prototype",
				StreamingDataPath = Path.Combine(m_root, "S"),
				PersistantDataPath = Path.Combine(m_root, "P")
			};
			var system = new DataPersistanceSystem(config, dataLoader);
			// Both are registered in the static Provider for code that resolves services from it
			// instead of taking them as arguments.
			Provider.Register<IDataLoader>(dataLoader);
			Provider.Register<IDataPersistanceSystem>(system);
			return system;
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void CharacterIsSavedAndLoadedBack(bool encrypted)
		{
			var system = CreateSystem(encrypted);
			var path = Path.Combine(m_root, "P", "Characters", CharacterGuid + ".lua");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, CharacterLua);

			// The first load reads the hand-written plain file; the save rewrites it in the chosen
			// format, and the second load must read that back.
			Assert.True(system.Save(system.LoadAllCharacters().Single()));
			var saved = File.ReadAllBytes(path);
			var character = system.LoadAllCharacters().Single();

			// Only unencrypted output begins with the Lua constructor text, which tells the two
			// saved formats apart.
			Assert.Equal(!encrypted, System.Text.Encoding.UTF8.GetString(saved).StartsWith("character{"));
			Assert.Equal(new Guid(CharacterGuid), character.Guid);
			Assert.Equal("Human", character.Race.Name);
			Assert.Equal("Khosht", character.Tags["Home town"]);
			Assert.Equal(14, character.GetAttributeValueOrZero("STR"));
			Assert.Equal(2.5f, character.GetAttributeValueOrZero("GOLD"));
			Assert.Equal(new[] { "Broadsword", "Rope" }, character.Items.Select(t => t.Name));
			Assert.Equal("Broadsword", character.EquippedItems.Single().Name);
			Assert.Equal(3, character.GetAttributeValueOrZero("DICE"));
			// Two items but one slot in use: the equipped Broadsword takes none, and the rope's
			// quantity of 2 is one stack.
			Assert.Equal(1, character.GetAttributeValueOrZero("INVCURRSIZE"));
		}

		[Fact]
		public void AdventureIsLoadedWithRoomsEventsAndCriteria()
		{
			var system = CreateSystem(false);
			var path = Path.Combine(m_root, "tutorial.lua");
			File.WriteAllText(path, @"
adventure{ Id = ""tutorial"", IpId = ""TunnelsAndTrolls"", Name = ""The Short Tunnel"", Tags = { StartRoomId = ""start"" } }
global{ Name = ""Global"" }
dMonster{ Name = ""Goblin"", Attributes = { CON = { Value = 8 } } }
room{ Id = ""start"", Name = ""Tunnel Mouth"", EventGroups = { Room = { Events = {
    displayGroup{ Id = 1, DisplayIds = { 2, 3 } },
    gotoRoom{ Id = 2, Name = ""Walk in"", RoomId = ""end"" },
    query{ Id = 3, Target = ""player"", Attribute = ""STR"",
           lessThanResult{ Max = 10, NextEventId = 1 }, greaterThanOrEqualResult{ Min = 10, NextEventId = 2 } },
  } } } }
room{ Id = ""end"", Name = ""Daylight"", EventGroups = { Room = { Events = {
    completeAdventure{ Id = 1, Status = ""Success"" },
  } } } }
");

			// Tags keep StartRoomId, rooms keep file order, and the dMonster declared before the
			// room is expected as that room's only item.
			var adventure = system.LoadAdventure(path);
			var start = adventure.Rooms["start"];

			Assert.Equal("start", adventure.Tags["StartRoomId"]);
			Assert.Equal(new[] { "start", "end" }, adventure.Rooms.Keys);
			Assert.IsType<Monster>(start.Items.Single());
			Assert.Equal(new[] { 2, 3 }, ((DisplayGroupEvent)start.EventGroup.GetEvent(1)).DisplayIds);
			Assert.Equal("end", ((GotoRoomEvent)start.EventGroup.GetEvent(2)).RoomId);
			// Each result inside the query adds one criterion, so the two results give a count of
			// 2.
			Assert.Equal(2, ((QueryEvent)start.EventGroup.GetEvent(3)).Criteria.Count);
			Assert.Equal(AdventureEnums.CompleteAdventureStatus.Success,
				((CompleteAdventureEvent)adventure.Rooms["end"].EventGroup.GetEvent(1)).Status);
		}

		[Fact]
		public void AdventureLogIsAppendedAndReloaded()
		{
			// The log is written with encryption on, so reloading it goes through the encrypting
			// loader.
			CreateSystem(true);
			var logSystem = new AdventureLogSystem();
			logSystem.Initialize();
			var character = new Character { Guid = new Guid(CharacterGuid), Name = "Brunhild" };

			// Creating the log records the character as the first entry, so the two Record calls
			// become entries 1 and 2.
			var log = logSystem.CreateNewAdventureLog("tutorial", character, true);
			log.Record(new ChoiceEventResult(new ChoiceEvent { Id = 3, NextEventId = 4 }));
			log.Record(new ExecuteEventGroupResult(new ExecuteEventGroupEvent { Id = 5 }));
			var reloaded = logSystem.GetAdventureLog("tutorial", CharacterGuid, true);

			Assert.Equal("tutorial", reloaded.Header.AdventureId);
			Assert.Equal("Brunhild", ((CharacterLogEntry)reloaded.Entries[0]).Name);
			Assert.Equal(3, ((ChoiceEventResult)reloaded.Entries[1]).EventId);
			Assert.IsType<ExecuteEventGroupResult>(reloaded.Entries[2]);
		}

		[Fact]
		public void AssetGroupWithNothingToCheckCompletesAsVerified()
		{
			var completed = new System.Collections.Generic.List<CacheAssetGroup>();
			// A group with no assets to check completes at once, and the callback fires exactly
			// once with Verified.
			var assetGroup = new AssetCache().Intialize().GetOrAddAssetGroup("soundBanks", "TunnelsAndTrolls");

			assetGroup.QueryForUpdates(completed.Add);

			Assert.Equal(CacheAssetGroupStatus.Verified, completed.Single().Status);
		}

		[Fact]
		public void MissingOrBrokenAdventureLogIsNotLoadedAndBrokenOneIsKept()
		{
			CreateSystem(false);
			var logSystem = new AdventureLogSystem();
			logSystem.Initialize();
			// Initialize must create this folder, since WriteAllText below would throw if it were
			// missing. Log files are named by character Guid and adventure Id.
			var inProgress = Path.Combine(m_root, "P", "InProgress");
			File.WriteAllText(Path.Combine(inProgress, CharacterGuid + "_broken.lua"), "adventureLogHeader{ AdventureId = ");

			Assert.Null(logSystem.GetAdventureLog("missing", CharacterGuid, true));
			// The truncated header fails to parse, so the result is null and the file is kept
			// under an Error_ prefix with an added suffix.
			Assert.Null(logSystem.GetAdventureLog("broken", CharacterGuid, true));
			Assert.Single(Directory.GetFiles(inProgress, "Error_" + CharacterGuid + "_broken_*.lua"));
		}

		[Fact]
		public void BrokenAdventureLoadsAsNullAndSavedOneReportsSuccess()
		{
			var system = CreateSystem(false);
			var path = Path.Combine(m_root, "twice.lua");
			// Two rooms share the Id cellar, which makes LoadAdventure return null instead of an
			// adventure.
			File.WriteAllText(path, @"
adventure{ Id = ""twice"", Name = ""Two Cellars"" }
room{ Id = ""cellar"", Name = ""Cellar"" }
room{ Id = ""cellar"", Name = ""Other Cellar"" }
");
			// A mapping that registers only the adventure type is enough to save an adventure with
			// an empty room set.
			var mapping = new LuaObjectToStringMapping();
			mapping.RegisterType<Adventure>("adventure");
			var loader = new LuaAdventureLoader(new FileSystemDataLoader(), mapping);

			Assert.Null(system.LoadAdventure(path));
			Assert.True(loader.SaveAdventure(new Adventure { Id = "saved", Rooms = new System.Collections.Generic.Dictionary<string, Room>() }, Path.Combine(m_root, "saved.lua")));
		}

		[Fact]
		public void LogLoaderKeepsAnEarlierLogWhenLoadingAnother()
		{
			Directory.CreateDirectory(m_root);
			File.WriteAllText(Path.Combine(m_root, "first.lua"), @"adventureLogHeader{ AdventureId = ""first"" } choice{ EventId = 3 }");
			File.WriteAllText(Path.Combine(m_root, "second.lua"), @"adventureLogHeader{ AdventureId = ""second"" }");
			var loader = new LuaAdventureLogLoader(new FileSystemDataLoader());

			var first = loader.LoadAdventureLog(Path.Combine(m_root, "first.lua"));
			// Loading a second log through the same loader must leave the first log's entries
			// intact.
			loader.LoadAdventureLog(Path.Combine(m_root, "second.lua"));

			Assert.Equal(3, ((ChoiceEventResult)first.Entries.Single()).EventId);
		}

		[Fact]
		public void SplitFileIsSeenAsSplit()
		{
			var security = new DataSecurity();
			var path = Path.Combine(m_root, "split.lua");
			Directory.CreateDirectory(m_root);
			// Output from WritePartial is recognised on disk as SecureSplit.
			File.WriteAllBytes(path, security.WritePartial("room{ Id = \"cellar\" }"));

			Assert.Equal(DataSecurityType.SecureSplit, security.IsFileSecure(path));
		}

		[Fact]
		public void RoomCloneKeepsTypeIndexAndModifierBase()
		{
			var room = new Room { Id = "cellar", RoomTypeId = 2, DisplayIndex = 3 };
			room.Modifiers.Add("STR", new System.Collections.Generic.List<AdventureModifier> { new AdventureModifier { BaseKey = "CON", TargetKey = "STR", Amount = 1 } });

			// The clone must carry RoomTypeId, DisplayIndex and each modifier's BaseKey.
			var clone = room.CloneRoom();

			Assert.Equal(2, clone.RoomTypeId);
			Assert.Equal(3, clone.DisplayIndex);
			Assert.Equal("CON", clone.Modifiers["STR"].Single().BaseKey);
		}

		[Fact]
		public void EventGroupBuiltFromEventsWithoutIdsStartsAtTheFirst()
		{
			var first = new ChoiceEvent();
			// Events without ids are numbered from 1 in list order, and the group's current event
			// starts at the first.
			var group = new AdventureEventGroup(new System.Collections.Generic.List<AdventureEvent> { first, new ChoiceEvent() });

			Assert.Equal(1, first.Id);
			Assert.Same(first, group.CurrentAdventureEvent);
		}
	}
}
