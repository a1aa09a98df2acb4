/*
 * Drives whole adventures through typed lines, as a player would. One test publishes a shared
 * adventure to storage and plays it as a logged-in admin; the other plays the sample adventure to
 * its end and checks the retelling and the log list. Play selects a matching library entry and
 * waits for its first room, and Die follows the sample's two choices to the score screen, so both
 * tests reach that screen before closing it. The admin test logs out in a finally so later tests
 * find no user logged in.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Assets.ViewModels;
using Assets.ViewModels.AdventrureLogs;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.BardsRetelling;
using Assets.ViewModels.Dialogs;
using AzureStorageClient.Shared;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// Shared adventures in Azure storage (Azurite, started by .ci/run, reached with the title's storage name and
    /// SAS token at the emulator's endpoints unless NORTATEC_STORAGE_ENDPOINTS names others, as
    /// tests/AzureStorageClient.Tests/AzuriteFixture.cs does), and the bards' retelling and log listing of a
    /// finished adventure. The first test publishes the sample adventure as the shared adventure "SharedCellar".
    /// </summary>
    [Collection("Game")]
    public class SharedAdventureTests
    {
        const string AdminEmail = "admin@nortatec.test";
        readonly Game m_game;

        /// <summary>
        /// A module initializer runs before any other code in the test assembly, so the endpoints
        /// are set before storage is first reached; a value that is already set is left alone.
        /// </summary>
        [ModuleInitializer]
        internal static void UseAzurite()
        {
            if (string.IsNullOrEmpty(Globals.StorageEndpoints))
                Globals.StorageEndpoints = "BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;TableEndpoint=http://127.0.0.1:10002/devstoreaccount1";
        }

        public SharedAdventureTests(Game game)
        {
            m_game = game;
        }

        [Fact]
        public void AnAdminPlaysASharedAdventureDownloadedFromStorage()
        {
            // The sample adventure's script with its Id changed, so it is stored as a separate
            // shared adventure.
            var lua = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TitleContent/IP_Data/TunnelsAndTrolls/Adventures/SampleAdventure.lua"))
                .Replace("Id = \"SampleAdventure\"", "Id = \"SharedCellar\"");
            var index = new PlayerAdventureIndex { Id = "SharedCellar", Name = "The Shared Cellar", IpId = ApplicationViewModel.IpId, Author = "The Sample Guild", FileExtention = "lua", CoverImage = "ip:SampleAdventure.png", TitleImage = "ip:SampleAdventure.png" };
            var published = new TaskCompletionSource<CallbackResponse<PlayerAdventureIndex>>();
            // The callback completes the task source, turning the callback into a wait of at most
            // 60 seconds.
            Provider.Get<SharedAdventuresManager>().InsertPlayerAdventure(index, Encoding.UTF8.GetBytes(lua), published.SetResult);
            Assert.True(published.Task.Wait(TimeSpan.FromSeconds(60)), "no answer from storage");
            Assert.Equal(CallBackResult.Success, published.Task.Result.Status);

            LogInAsAdmin();
            try
            {
                // The shared copy is matched by IsShared together with its store item id, never
                // the bundled sample.
                Play(a => a.IsShared && a.StoreItemId == "SharedCellar");

                Assert.Equal("SharedCellar", m_game.Do(() => Provider.Get<IAdventureRunnerSystem>().CurrentAdventure.Adventure.Id));
                // Playing must have downloaded the stored file into the temporary cache, under the
                // file name storage returned when publishing.
                Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, published.Task.Result.Result.StorageFilename)));
                Die();
                m_game.Run("CloseScoreScreen");
            }
            finally
            {
                // Logs out and confirms, waits until the settings view shows no registered user,
                // then goes back to the library.
                m_game.Run("ShowSetting");
                m_game.Run("Logout");
                m_game.Run("YesCommand");
                m_game.Until(() => !((Assets.ViewModels.Settings.SettingsViewModel)m_game.App.TopLevelView).IsRegisteredUser);
                m_game.Run("Header.BackCommand");
            }
        }

        [Fact]
        public void TheBardsRetellAFinishedAdventureAndItsLogIsListed()
        {
            Play(a => a.StoreItemId == "SampleAdventure");
            var character = m_game.Do(() => Provider.Get<IAdventureRunnerSystem>().CurrentAdventure.Character);
            Die();

            // The retelling must end with the closing line that names the character who died.
            m_game.Run("open BardsRetellingViewModel");
            var retelling = m_game.Do(() => ((BardsRetellingViewModel)m_game.View("scene")).Retelling);
            Assert.EndsWith("And there the song of " + character.Name + " ends.", retelling.Trim());

            m_game.Run("open AdventureLogViewerViewModel");
            var logs = m_game.Do(() => ((AdventureLogViewerViewModel)m_game.View("scene")).LogFiles.ToList());
            // The log file is named after the character's Guid followed by _SampleAdventure.lua.
            Assert.Contains(logs, l => l.FileName == character.Guid + "_SampleAdventure.lua");

            m_game.Run("close");
            m_game.Run("CloseScoreScreen");
        }

        /// <summary>
        /// Registers an admin of Title.json (going back when it exists) and logs in with it, as the settings do.
        /// </summary>
        void LogInAsAdmin()
        {
            m_game.Run("ShowSetting");
            m_game.Run("Register");
            m_game.Run("Username = admin");
            m_game.Run("Email = " + AdminEmail);
            m_game.Run("Password = secret123");
            m_game.Run("dialog.Register");
            // Registration can end in an error, for example when the account already exists; the
            // wait ends when the register dialog closes or shows an error, and a dialog still open
            // is left with Back before logging in.
            m_game.Until(() => !(m_game.View("dialog") is UserRegisterOnlyViewModel register) || !string.IsNullOrEmpty(register.Error));
            if (m_game.View("dialog") != null)
                m_game.Run("dialog.Back");
            m_game.Run("Login");
            m_game.Run("Email = " + AdminEmail);
            m_game.Run("Password = secret123");
            m_game.Run("dialog.Login");
            m_game.Until(() => m_game.View("dialog") == null);
            m_game.Run("Header.BackCommand");
        }

        void Play(Func<CatalogItemModel, bool> adventure)
        {
            var library = (ChooseAdventureViewModel)m_game.App.TopLevelView;
            // The catalog may still be loading, so the test waits up to 60 seconds for a matching
            // entry, then selects it by its current index in the list.
            m_game.Until(() => library.AdventureCatalogs.Any(a => adventure(a.Data)), 60);
            m_game.Run("AdventureCatalogs[" + m_game.Do(() => library.AdventureCatalogs.ToList().FindIndex(a => adventure(a.Data))) + "].Select");
            m_game.Run("PlayCommand");
            if (m_game.View("dialog") is YesNoDialogViewModel)
                m_game.Run("YesCommand"); //--another adventure of the character is in progress
            // Play returns only once the adventure view shows a room.
            m_game.Until(() => m_game.App.TopLevelView is AdventureViewModel && m_game.View("view") is AdventureRoomViewModel, 60);
        }

        /// <summary>
        /// Takes the sample adventure's death path from its first room.
        /// </summary>
        void Die()
        {
            foreach (var choice in new[] { "Drink from the black bottle", "The End" })
            {
                // Each choice is found by name and waited for, since rooms change over frames, and
                // is then run by the row it currently occupies.
                Func<int> row = () => ((AdventureRoomViewModel)m_game.View("view")).ChoiceCommands.ToList().FindIndex(c => c.Name == choice);
                m_game.Until(() => m_game.View("view") is AdventureRoomViewModel && row() >= 0);
                m_game.Run("ChoiceCommands[" + m_game.Do(row) + "]");
            }
            // Choosing The End leads to the score screen, which both tests close themselves.
            m_game.Until(() => m_game.App.TopLevelView is AdventureScoreViewModel);
        }
    }
}
