/*
 * Runs an adventure script in a MoonSharp Lua interpreter whose globals are bound to C# callbacks,
 * so each script call such as room, item or itemGenerator builds a model object from its Lua table
 * and stores it in loader state. Items and monsters are queued until the next room or
 * itemGenerator call, which takes them and clears the queue; query criteria are likewise queued
 * until the next event that accepts criteria. Once the script finishes, LoadAdventure assembles
 * rooms, item generators and the global object into the Adventure and initializes it.
 * SaveAdventure writes a model back out as text through the string mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using NortaTec.Core.ErrorHandling;
using MoonSharp.Interpreter;
using IQueryCriteria = NortaTec.Adventures.Data.AdventureEvents.IQueryCriteria;

namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// Each load resets and reuses the instance fields, so two loads running at once on one
    /// instance would share the same pending lists.
    /// </summary>
    public class LuaAdventureLoader
    {
        /// <summary>
        /// Set by the script's adventure call, and replaced if the script calls it again; stays
        /// null when the script never calls it, and LoadAdventure then returns null.
        /// </summary>
        public Adventure Adventure;
        public List<Room> Rooms = new List<Room>();
        private readonly List<AdventureEvent> m_temporaryEvents = new List<AdventureEvent>();
        /// <summary>
        /// Criteria created by the result functions, waiting for the next event that implements
        /// IQueryCriteriaAdventureEvent.
        /// </summary>
        private readonly List<IQueryCriteria> m_temporaryCriteria = new List<IQueryCriteria>();
        /// <summary>
        /// Items and monsters defined since the last room or itemGenerator call; whichever of those
        /// comes next takes all of them.
        /// </summary>
        private readonly List<AdventureObject> m_temporaryObjects = new List<AdventureObject>();
        /// <summary>
        /// Both numeric and string lookup tables share this list until the next itemGenerator call
        /// takes them.
        /// </summary>
        private readonly List<IRollLookupTable> m_temporaryRollLookupTables = new List<IRollLookupTable>();
        private readonly List<ItemGeneratorDefinition> m_temporaryItemGenerators = new List<ItemGeneratorDefinition>();
        private AdventureObject m_global;
        private readonly IDataLoader m_dataLoader;
        private readonly IObjectToStringMapping m_objectToStringMapping;

        public LuaAdventureLoader(IDataLoader dataLoader, IObjectToStringMapping objectToStringMapping)
        {
            m_dataLoader = dataLoader;
            m_objectToStringMapping = objectToStringMapping;
        }

        public Adventure LoadAdventure(string filename)
        {
            // Reset the results of any earlier load so they cannot leak into this one.
            Adventure = null;
            Rooms.Clear();
            m_temporaryEvents.Clear();
            m_temporaryObjects.Clear();
            m_temporaryRollLookupTables.Clear();
            m_temporaryItemGenerators.Clear();
            m_global = null;

            // Registering Monster lets the monster function hand a Monster back to Lua as
            // userdata.
            UserData.RegisterType<Monster>(InteropAccessMode.Default);

            var script = new Script();
            script.Globals["adventure"] = new Action<DynValue>(DefineAdventure);
            script.Globals["room"] = new Action<DynValue>(DefineRoom);
            script.Globals["monster"] = new Func<DynValue, Monster>(CreateMonster);
            script.Globals["item"] = new Action<DynValue>(DefineItem);
            script.Globals["rollLookupTable"] = new Action<DynValue>(DefineRollLoookupTable);
            script.Globals["rollStringLookup"] = new Action<DynValue>(DefineRollStringLookup);
            script.Globals["itemGenerator"] = new Action<DynValue>(DefineItemGenerator);
            script.Globals["global"] = new Action<DynValue>(DefineGlobal);
            script.Globals["dMonster"] = new Action<DynValue>(DefineMonster);
            RegisterAdventureEvents(script);
            RegisterAchievements(script);

            try
            {
                // Reading and running the script inside the try means a missing file, a Lua error
                // or a failing callback all end in a null result.
                string data = m_dataLoader.LoadFileAsString(filename);
                using( UsableProfileTimer.Create( "LuaAdventureLoader.LoadADventure - DoString"))
                {
                    script.DoString(data);
                }

                if (Adventure != null)
                {
                    // ToDictionary throws on a duplicate room Id, which the catch below turns into
                    // a null result.
                    Adventure.Rooms = Rooms.ToDictionary(t => t.Id, t => t);
                    // Generators are keyed by Name, so two generators with the same name also fail
                    // the whole load.
                    Adventure.ItemGeneratorDefinitions = m_temporaryItemGenerators.ToDictionary(t => t.Name, t => t);
                    Adventure.Global = m_global;
                    Adventure.SourceFileTimeStamp = m_dataLoader.GetLastWriteTimeUtc( filename );
                    // Runs only after rooms, generators and the global object are attached, so
                    // Initialize sees the complete model.
                    Adventure.Initialize();
                }

            }
            catch (Exception e)
            {
                // The exception is printed and swallowed; callers only see null.
                Console.WriteLine(e.ToString());
                Adventure = null;
            }

            return Adventure;
        }


        private void RegisterAchievements(Script lua)
        {
            RegisterType<EventAchievment>(lua, "eventAchievement");
            RegisterType<AttributeAchievement>(lua, "attributeAchievement");
            RegisterType<ItemAchievement>(lua, "itemAchievement");

            RegisterType<AttributeCriteria>(lua, "attributeCriteria");
            RegisterType<TagCriteria>(lua, "tagCriteria");
        }

        /// <summary>
        /// These types are read directly and handed back to Lua without touching the pending
        /// criteria list, unlike the result functions registered in RegisterAdventureEvents.
        /// </summary>
        private void RegisterType<T>(Script lua, string name)
        {
            UserData.RegisterType<T>(InteropAccessMode.Default);
            lua.Globals[name] = new Func<DynValue, T>(LuaReader.Read<T>);
        }

        private void DefineGlobal(DynValue luaTable)
        {
            // A later global call replaces an earlier one.
            m_global = LuaReader.Read<AdventureObject>(luaTable);
        }

        /// <summary>
        /// Unlike dMonster, this returns the monster to the script instead of queuing it for the
        /// next room.
        /// </summary>
        private Monster CreateMonster(DynValue luaTable)
        {
            var monster = LuaReader.Read<Monster>(luaTable);
            monster.Initialize();
            return monster;
        }

        private void DefineItemGenerator(DynValue luaTable)
        {
            var itemGenerator = LuaReader.Read<ItemGeneratorDefinition>(luaTable);

            // The generator takes every lookup table and queued object defined since the previous
            // generator or room; a repeated Name among them throws and fails the load.
            itemGenerator.RollLookupTables = m_temporaryRollLookupTables.ToDictionary(t => t.Name, t => t);
            itemGenerator.Items = m_temporaryObjects.ToDictionary(t => t.Name, t => t);

            // EventGroups is optional in the script table, so a null value is skipped.
            if (itemGenerator.EventGroups != null)
            {
                foreach (var eventGroup in itemGenerator.EventGroups)
                {
                    eventGroup.Value.Initialize();
                }
            }

            m_temporaryItemGenerators.Add(itemGenerator);
            // Clearing here means objects defined before this generator are never added to a later
            // room.
            m_temporaryObjects.Clear();
            m_temporaryEvents.Clear();
            m_temporaryRollLookupTables.Clear();
        }

        private void DefineRollLoookupTable(DynValue luaTable)
        {
            var lookupTable = LuaReader.Read<RollLookupTable>(luaTable);
            m_temporaryRollLookupTables.Add(lookupTable);
        }

        private void DefineRollStringLookup(DynValue luaTable)
        {
            var lookupTable = LuaReader.Read<RollStringLookupTable>(luaTable);
            m_temporaryRollLookupTables.Add(lookupTable);
        }

        private void DefineAdventure(DynValue luaTable)
        {
            // A later adventure call replaces an earlier one.
            Adventure = LuaReader.Read<Adventure>(luaTable);
        }

        private void DefineRoom(DynValue luaTable)
        {
            try
            {

                var room = LuaReader.Read<Room>(luaTable);
                if (room != null)
                {
                    if (room.Items != null)
                    {
                        // Queued objects are appended after any items listed directly in the room
                        // table.
                        room.Items.AddRange(m_temporaryObjects);
                    }
                    else
                    {
                        // A copy is needed because the queue is cleared below; assigning the list
                        // itself would leave the room with an empty list.
                        room.Items = m_temporaryObjects.ToList();
                    }
                    room.Initialize();
                    Rooms.Add(room);
                }
            }
            catch (Exception e)
            {
                // Logs the room's Id for context and rethrows, so one bad room fails the whole
                // load; String is null when Id is missing or not a string.
                var roomId = luaTable.Table.Get("Id").String;
                Console.WriteLine("RoomId = " + roomId + "\n" + e.ToString());
                throw;
            }
            // Reached only when the room was read without error; when the read returns null the
            // queue is still dropped without being assigned to any room.
            m_temporaryEvents.Clear();
            m_temporaryObjects.Clear();
        }

        /// <summary>
        /// Queues the monster for the next room or generator instead of returning it to Lua.
        /// </summary>
        private void DefineMonster(DynValue luaTable)
        {
            var monster = LuaReader.Read<Monster>(luaTable);
            monster.Initialize();
            m_temporaryObjects.Add(monster);
        }

        private void DefineItem(DynValue luaTable)
        {
            var item = LuaReader.Read<Item>(luaTable);
            item.Initialize();
            m_temporaryObjects.Add(item);
        }

        private void RegisterAdventureEvents(Script lua)
        {
            RegisterAdventureEvent<GotoRoomEvent>(lua, "gotoRoom");
            RegisterAdventureEvent<ChoiceEvent>(lua, "choice");
            RegisterAdventureEvent<CompleteAdventureEvent>(lua, "completeAdventure");
            RegisterAdventureEvent<SavingRollEvent>(lua, "savingRoll");
            RegisterAdventureEvent<ModifyAttributeEvent>(lua, "modifyAttribute");
            RegisterAdventureEvent<QueryEvent>(lua, "query");
            RegisterAdventureEvent<DisplayGroupEvent>(lua, "displayGroup");
            RegisterAdventureEvent<DiceRollEvent>(lua, "diceRoll");
            RegisterAdventureEvent<DeadCheckEvent>(lua, "deadCheck");
            RegisterAdventureEvent<CombatEvent>(lua, "combat");
            RegisterAdventureEvent<GenerateItemsEvent>(lua, "generateItems");
            RegisterAdventureEvent<SetTagEvent>(lua, "setTag");
            RegisterAdventureEvent<SetTagFromLookupEvent>(lua, "setTagFromLookup");
            RegisterAdventureEvent<CompleteEventGroupEvent>(lua, "completeEventGroup");
            RegisterAdventureEvent<AquireItemEvent>(lua, "aquireItem");
            RegisterAdventureEvent<UnAcquireItemsEvent>(lua, "unaquireItem");
            RegisterAdventureEvent<QueryItemEvent>(lua, "queryItem");
            RegisterAdventureEvent<AchievementEvent>(lua, "achievement");
            RegisterAdventureEvent<ExecuteEventGroupEvent>(lua, "executeEventGroup");
            RegisterAdventureEvent<CashOutItemsEvent>(lua, "cashOutItems");
            RegisterAdventureEvent<DivideGoldEvent>(lua, "divideGold");
            RegisterAdventureEvent<RandomChoiceEvent>(lua, "randomChoice");
            RegisterAdventureEvent<BardTextEvent>(lua, "bardText");
            RegisterAdventureEvent<ScriptEvent>(lua, "script");

            RegistgerQueryCriteria<SingleCriteria>(lua, "singleResult");
            RegistgerQueryCriteria<RangeCriteria>(lua, "rangeResult");
            RegistgerQueryCriteria<GreaterThanCriteria>(lua, "greaterThanResult");
            RegistgerQueryCriteria<LessThanCriteria>(lua, "lessThanResult");
            RegistgerQueryCriteria<GreaterThanOrEqualCriteria>(lua, "greaterThanOrEqualResult");
            RegistgerQueryCriteria<LessThanOrEqualCriteria>(lua, "lessThanOrEqualResult");
        }

        private void RegisterAdventureEvent<T>(Script lua, string globalName)
        {
            UserData.RegisterType<T>(InteropAccessMode.Default);
            lua.Globals[globalName] = new Func<DynValue, T>(CreateEventReader<T>);
        }


        /// <summary>
        /// Lua evaluates a table constructor before the call it is passed to, so criteria calls
        /// written inside a query table run first and are queued; for example, two singleResult
        /// calls inside one query give that query both criteria.
        /// </summary>
        private T CreateEventReader<T>(DynValue luaTable)
        {
            var adventureEvent = LuaReader.Read<T>(luaTable);
            var criteriaEvent = adventureEvent as IQueryCriteriaAdventureEvent;
            if (criteriaEvent != null)
            {
                // A copy is taken because the shared list is cleared next and reused by later
                // events.
                criteriaEvent.Criteria = m_temporaryCriteria.ToList();
                m_temporaryCriteria.Clear();
            }

            return adventureEvent;
        }

        /// <summary>
        /// No UserData registration is needed here, since the criteria function returns nothing to
        /// Lua.
        /// </summary>
        private void RegistgerQueryCriteria<T>(Script lua, string globalName)
        {
            lua.Globals[globalName] = new Action<DynValue>(CreateQueryCriteriaReader<T>);
        }

        private void CreateQueryCriteriaReader<T>(DynValue luaTable)
        {
            var value = LuaReader.Read<T>(luaTable);
            // If T does not implement IQueryCriteria, the cast yields null and null is what gets
            // queued.
            var criteria = value as IQueryCriteria;
            m_temporaryCriteria.Add(criteria);
        }

        /// <summary>
        /// Writes the adventure text, then one line per room, then the global object prefixed with
        /// the name of its script function. The result is always true; a failure while writing
        /// surfaces as an exception rather than false.
        /// </summary>
        public bool SaveAdventure(Adventure adventure, string fullAdventurePath)
        {
            var sb = new StringBuilder(m_objectToStringMapping.ObjectToString(adventure));
            foreach (var room in adventure.Rooms)
            {
                var roomText = m_objectToStringMapping.ObjectToString(room.Value);
                sb.AppendLine(roomText);
            }

            if (adventure.Global != null)
            {
                sb.Append("global");
                sb.AppendLine(m_objectToStringMapping.ObjectToString(adventure.Global));
            }

            m_dataLoader.SaveStringToFile(fullAdventurePath, sb.ToString());

            return true;
        }
    }
}
