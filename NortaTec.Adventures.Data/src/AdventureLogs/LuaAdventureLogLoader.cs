/*
 * Reads an adventure log file back by running it as a Lua script with MoonSharp. Before the run,
 * LoadAdventureLog binds one Lua global per entry tag. When the script calls one of these with a
 * table, the table is read into the matching C# type and appended to the entry list in call order,
 * while adventureLogHeader stores the header and monster builds an initialized Monster. Any
 * exception during loading or running leaves a timestamped copy of the file beside it and returns
 * null instead of a partial log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.LuaFramework;
using MoonSharp.Interpreter;

namespace NortaTec.Adventures.Data.AdventureLogs
{
    public class LuaAdventureLogLoader
    {
        private AdventureLogHeader m_header; //This is only set in the DefineHeader LUA callback.
        private IDataLoader m_dataLoader;
        private List<IAdventureLogEntry> m_logEntries = new List<IAdventureLogEntry>();

        public LuaAdventureLogLoader(IDataLoader dataLoader)
        {
            m_dataLoader = dataLoader;
        }

        public AdventureLog LoadAdventureLog(string filename)
        {
            var returnValue = new AdventureLog
                                  {
                                      LogFilePath = filename
                                  };

            // Cleared on every load so that entries from a file read earlier by the same loader do
            // not mix in.
            m_logEntries = new List<IAdventureLogEntry>();
            var script = new Script();

            //Register Types
            UserData.RegisterType<Monster>(InteropAccessMode.Default);

            //Script Global methods
            script.Globals["adventureLogHeader"] = (Action<DynValue>) DefineHeader;

            // Monsters are not added to the entry list; the built object goes back to the script
            // instead.
            script.Globals["monster"] = (Func<DynValue, Monster>) CreateMonster;

            // These names must match the tags AdventureLogSystem registers for writing, or entries
            // of that type cannot be read.
            RegisterLogEntry<CharacterLogEntry>(script, "character");
            RegisterLogEntry<EnterRoomLogEntry>(script, "enterRoom");
            RegisterLogEntry<LeaveRoomLogEntry>(script, "leaveRoom");
            RegisterLogEntry<GotoRoomEventResult>(script, "gotoRoom");
            RegisterLogEntry<CharacterAttributeUpdatedLogEntry>(script, "characterAttributeUpdate");
            RegisterLogEntry<CharacterDroppedItemLogEntry>(script, "droppedItem");
            RegisterLogEntry<CharacterEquippedItemsUpdatedLogEntry>(script, "equippedItemsUpdated");
            RegisterLogEntry<ModifyAttributeResult>(script, "modifyAttribute");
            RegisterLogEntry<CompleteAdventureResult>(script, "completeAdventure");
            RegisterLogEntry<CompleteEventGroupEventResult>(script, "completeEventGroup");
            RegisterLogEntry<SavingRollResult>(script, "savingRoll");
            RegisterLogEntry<DeadCheckEventResult>(script, "deadCheck");
            RegisterLogEntry<AchievementEventResult>(script, "achievement");
            RegisterLogEntry<AquireItemEventResult>(script, "aquireItem");
            RegisterLogEntry<UnAcquireItemsResult>(script, "unaquireItem");
            RegisterLogEntry<CharacterAquiredItemsLogEntry>(script, "aquireItems");
            RegisterLogEntry<CombatEventResult>(script, "combat");
            RegisterLogEntry<ChoiceEventResult>(script, "choice");
            RegisterLogEntry<DiceRollResult>(script, "diceRoll");
            RegisterLogEntry<DisplayGroupEventResult>(script, "displayGroup");
            RegisterLogEntry<GenerateItemsEventResult>(script, "generateItem");
            RegisterLogEntry<QueryEventResult>(script, "query");
            RegisterLogEntry<QueryItemEventResult>(script, "queryItem");
            RegisterLogEntry<RandomChoiceEventResult>(script, "randomChoice");
            RegisterLogEntry<SetTagEventResult>(script, "setTag");
            RegisterLogEntry<SetTagFromLookupEventResult>(script, "setTagFromLookup");
            RegisterLogEntry<ExecuteEventGroupResult>(script, "executeEventGroup");
            RegisterLogEntry<CashOutItemsEventResult>(script, "cashOutItems");
            RegisterLogEntry<DivideGoldEventResult>(script, "divideGold");

            try {
                var fileContents = m_dataLoader.LoadFileAsString(filename);
                script.DoString(fileContents);
                // Only reached if the whole script ran. Header is null when the file never called
                // adventureLogHeader.
                returnValue.Header = m_header;
                returnValue.Entries = m_logEntries;
            }
            catch (Exception e) {
                //Save Off the file for diagnosis later:
                try {
                    var directory = Path.GetDirectoryName(filename);
                    var nameWithoutExtension = Path.GetFileNameWithoutExtension(filename);
                    // Example: a failure on "<dir>/c1_a1.lua" copies it to
                    // "<dir>/Error_c1_a1_<ticks>.lua"; the tick count keeps repeated failures from
                    // colliding on one backup name.
                    var errorFileName = String.Format("Error_{0}_{1}.lua", nameWithoutExtension, DateTime.Now.Ticks);
                    var errorBackup = Path.Combine(directory, errorFileName);
                    File.Copy(filename, errorBackup);
                }
                catch (Exception ex) {
                    // A failed backup is only printed, so the original error is still reported and
                    // null is still returned.
                    Console.WriteLine(ex.ToString());
                }

                Console.WriteLine(e.ToString());
                return null;
            }

            return returnValue;
        }

        private void DefineHeader(DynValue luaTable)
        {
            m_header = luaTable.Read<AdventureLogHeader>();
        }

        /// <summary>
        /// One call per entry type: T is registered with MoonSharp and a reader is bound under the
        /// tag name.
        /// </summary>
        private void RegisterLogEntry<T>(Script lua, string globalName) where T : IAdventureLogEntry
        {
            UserData.RegisterType<T>(InteropAccessMode.Default);
            lua.Globals[globalName] = (Func<DynValue, T>) CreateLogEntryReader<T>;
        }

        private T CreateLogEntryReader<T>(DynValue luaTable) where T : IAdventureLogEntry
        {
            // Entries are kept in the order the script calls the globals.
            var entry = luaTable.Read<T>();
            m_logEntries.Add(entry);
            return entry;
        }

        private Monster CreateMonster(DynValue luaTable)
        {
            var monster = luaTable.Read<Monster>();
            // Initialize runs on every monster read, before the monster is handed back to the
            // script.
            monster.Initialize();
            return monster;
        }
    }
}
