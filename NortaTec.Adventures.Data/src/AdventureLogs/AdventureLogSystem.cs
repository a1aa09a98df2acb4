/*
 * Stores adventure logs as Lua text files, one per character and adventure, under the persistence
 * data path: a running log sits in the InProgress folder and a finished one in the AdventureLogs
 * folder. Initialize must run first, since it fetches the data loader and paths from Provider,
 * creates both folders and registers the Lua tag for every entry type that can be written.
 * CreateNewAdventureLog starts a file with a header and a character entry, WriteToAdventureLog
 * appends further entries, and CompleteAdventureLog moves the file to the completed folder.
 * GetAdventureLog reads a file back through LuaAdventureLogLoader and returns null when the file
 * is absent or cannot be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureLogs.Interfaces;
using NortaTec.Adventures.Data.AdventureLogs.LogEntries;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Data.AdventureLogs
{
    public class AdventureLogSystem : IAdventureLogSystem
    {
        /// <summary>
        /// The two folder names sit side by side directly under the root data path; the InProgress
        /// folder is not nested inside AdventureLogs.
        /// </summary>
        private const string AdventureLogFolderName = "AdventureLogs";
        private const string InProgressAdventureLogFolderName = "InProgress";

        private string m_rootDataPath;
        private string m_applicationVersion;
        /// <summary>
        /// Target of WriteToCurrentAdventureLog; CreateNewAdventureLog sets it, and it keeps
        /// pointing at the most recently created log.
        /// </summary>
        private string m_currentAdventureLogFilePath;
        private IDataLoader m_dataLoader;
        private IObjectToStringMapping m_objectToStringMapping;

        public void Initialize()
        {
            m_dataLoader = Provider.Get<IDataLoader>();
            m_rootDataPath = Provider.Get<IDataPersistanceSystem>().PersistanceDataPath;
            m_applicationVersion = Provider.Get<IDataPersistanceSystem>().ApplicationVersion;
            EnsureAdventureLogFolderExists();
            EnsureInProgressAdventureLogFolderExists();

            // Each tag below names how one type is written. LuaAdventureLogLoader binds Lua
            // globals under the same names to read entries back, so a new entry type needs a
            // matching registration in both lists.
            m_objectToStringMapping = new DataPersistance.LuaObjectToStringMapping();
            m_objectToStringMapping.RegisterType<Monster>("monster");
            m_objectToStringMapping.RegisterType<AdventureLogHeader>("adventureLogHeader");
            m_objectToStringMapping.RegisterType<CharacterLogEntry>("character");
            m_objectToStringMapping.RegisterType<EnterRoomLogEntry>("enterRoom");
            m_objectToStringMapping.RegisterType<LeaveRoomLogEntry>("leaveRoom");
            m_objectToStringMapping.RegisterType<GotoRoomEventResult>("gotoRoom");
            m_objectToStringMapping.RegisterType<CharacterAttributeUpdatedLogEntry>("characterAttributeUpdate");
            m_objectToStringMapping.RegisterType<CharacterDroppedItemLogEntry>("droppedItem");
            m_objectToStringMapping.RegisterType<CharacterEquippedItemsUpdatedLogEntry>("equippedItemsUpdated");
            m_objectToStringMapping.RegisterType<ModifyAttributeResult>("modifyAttribute");
            m_objectToStringMapping.RegisterType<CompleteAdventureResult>("completeAdventure");
            m_objectToStringMapping.RegisterType<CompleteEventGroupEventResult>("completeEventGroup");
            m_objectToStringMapping.RegisterType<SavingRollResult>("savingRoll");
            m_objectToStringMapping.RegisterType<DeadCheckEventResult>("deadCheck");
            m_objectToStringMapping.RegisterType<AchievementEventResult>("achievement");
            m_objectToStringMapping.RegisterType<AquireItemEventResult>("aquireItem");
            m_objectToStringMapping.RegisterType<UnAcquireItemsResult>("unaquireItem");
            m_objectToStringMapping.RegisterType<CharacterAquiredItemsLogEntry>("aquireItems");
            m_objectToStringMapping.RegisterType<CombatEventResult>("combat");
            m_objectToStringMapping.RegisterType<ChoiceEventResult>("choice");
            m_objectToStringMapping.RegisterType<DiceRollResult>("diceRoll");
            m_objectToStringMapping.RegisterType<DisplayGroupEventResult>("displayGroup");
            m_objectToStringMapping.RegisterType<GenerateItemsEventResult>("generateItem");
            m_objectToStringMapping.RegisterType<QueryEventResult>("query");
            m_objectToStringMapping.RegisterType<QueryItemEventResult>("queryItem");
            m_objectToStringMapping.RegisterType<RandomChoiceEventResult>("randomChoice");
            m_objectToStringMapping.RegisterType<SetTagEventResult>("setTag");
            m_objectToStringMapping.RegisterType<SetTagFromLookupEventResult>("setTagFromLookup");
            m_objectToStringMapping.RegisterType<ExecuteEventGroupResult>("executeEventGroup");
            m_objectToStringMapping.RegisterType<CashOutItemsEventResult>("cashOutItems");
            m_objectToStringMapping.RegisterType<DivideGoldEventResult>("divideGold");
        }

        public IList<AdventureLogFileInfo> GetAdventureLogListing()
        {
            var listing = new List<AdventureLogFileInfo>();
            // Lists every file in the completed folder with no filter on name or extension, so
            // anything else saved there is listed too; in-progress logs are not included.
            var files = Directory.GetFiles(EnsureAdventureLogFolderExists());

            foreach (var file in files)
            {
                var info = BuildAdventureFileInfo(file);
                listing.Add(info);
            }

            return listing;
        }

        public bool AdventureLogExists(string advenventureId, string characterId, bool inProgress)
        {
            return File.Exists(BuildAdventureFilePath(advenventureId, characterId, inProgress));
        }

        public IAdventureLog CreateNewAdventureLog(string advenventureId, Character character, bool forceReplace)
        {
            // The Guid string becomes the characterId part of the file name, so later lookups must
            // pass character.Guid.ToString() to find this file.
            var logFilePath = BuildAdventureFilePath(advenventureId, character.Guid.ToString(), true);

            if (File.Exists(logFilePath))
            {
                // An existing in-progress log is kept and null is returned unless the caller asks
                // to replace it.
                if (!forceReplace) {
                    return null;
                }

                File.Delete(logFilePath);
            }

            // Must be set before the two writes below, which append to whatever path this field
            // holds.
            m_currentAdventureLogFilePath = logFilePath;
            var header = BuildAdventureLogHeader(advenventureId, character.Guid.ToString());
            // The header is written first and the character entry second. Both go straight to the
            // data loader without the try/catch that WriteToAdventureLog uses, so a write failure
            // here reaches the caller.
            WriteToCurrentAdventureLog(m_objectToStringMapping.ObjectToString(header));
            WriteToCurrentAdventureLog(m_objectToStringMapping.ObjectToString(new CharacterLogEntry(character)));

            return new AdventureLog(this)
            {
                Header = header,
                LogFilePath = logFilePath
            };
        }

        public void WriteToAdventureLog<T>(IAdventureLog log, T entry)
        {
            string data = m_objectToStringMapping.ObjectToString(entry);

            // Append failures are printed to the console and swallowed, so the entry is lost and
            // the caller is not told.
            try
            {
                m_dataLoader.AppendStringToFile(log.LogFilePath, data);
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed writing to Adventure Log: " + e);
            }
        }

        public IAdventureLog GetAdventureLog(Adventure adventure, Character character, bool inProgress)
        {
            return GetAdventureLog(adventure.Id, character.Guid.ToString(), inProgress);
        }

        public IAdventureLog GetAdventureLog(string adventureId, string characterId, bool inProgress)
        {
            var path = BuildAdventureFilePath(adventureId, characterId, inProgress);

            if (!File.Exists(path)) {
                return null;
            }

            var logLoader = new LuaAdventureLogLoader(m_dataLoader);
            var log = logLoader.LoadAdventureLog(path);

            // The loader returns null for a file that fails to run as Lua and returns a log with
            // no header for a file that never calls adventureLogHeader. Both cases count as no
            // log.
            if (log == null || log.Header == null)
            {
                return null;
            }

            log.LogFilePath = path;
            // Whether the log counts as completed depends only on which folder it was read from.
            log.IsCompleted = !inProgress;
            // Set here because the loader builds the log without a reference to this system.
            log.LogSystem = this;

            return log;
        }

        public void DeleteAdventureLog(string adventureId, string characterId, bool inProgress)
        {
            var path = BuildAdventureFilePath(adventureId, characterId, inProgress);

            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public string CompleteAdventureLog(AdventureLog adventureLog)
        {
            // The completed path comes from the header's ids, not from the current file name.
            var completePath = BuildAdventureFilePath(adventureLog.Header.AdventureId, adventureLog.Header.CharacterId, false);
            var inProgessPath = adventureLog.LogFilePath;

            // An earlier completed log for the same character and adventure is deleted so the move
            // has a free target; only one completed log per pair is kept.
            if (File.Exists(completePath)) {
                File.Delete(completePath);
            }

            // adventureLog.LogFilePath is left unchanged, so the returned path is how callers find
            // the moved file.
            File.Move(inProgessPath, completePath);

            return completePath;
        }

        private AdventureLogFileInfo BuildAdventureFileInfo(string filePath)
        {
            return new AdventureLogFileInfo
            {
                FullPath = filePath,
                FileName = Path.GetFileName(filePath),
                CreationDate = File.GetCreationTime(filePath),
                LastModifiedDate = File.GetLastWriteTime(filePath)
            };
        }

        private void WriteToCurrentAdventureLog(string data)
        {
            m_dataLoader.AppendStringToFile(m_currentAdventureLogFilePath, data);
        }

        private string EnsureAdventureLogFolderExists()
        {
            var folderPath = string.Format("{0}/{1}", m_rootDataPath, AdventureLogFolderName);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            return folderPath;
        }

        private string EnsureInProgressAdventureLogFolderExists()
        {
            var folderPath = string.Format("{0}/{1}", m_rootDataPath, InProgressAdventureLogFolderName);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            return folderPath;
        }

        private AdventureLogHeader BuildAdventureLogHeader(string advenventureId, string characterId)
        {
            return new AdventureLogHeader
            {
                ApplicationVersion = m_applicationVersion,
                AdventureId = advenventureId,
                CharacterId = characterId
            };
        }

        /// <summary>
        /// Example: characterId "c1", adventureId "a1" and inProgress true give
        /// "&lt;root&gt;/InProgress/c1_a1.lua"; with false the folder is AdventureLogs. The
        /// character id comes first in the name.
        /// </summary>
        private string BuildAdventureFilePath(string advenventureId, string characterId, bool inProgress)
        {
            var filename = string.Format("{0}_{1}.lua", characterId, advenventureId);
            return string.Format("{0}/{1}/{2}", m_rootDataPath, inProgress ? InProgressAdventureLogFolderName : AdventureLogFolderName, filename);
        }
    }
}
