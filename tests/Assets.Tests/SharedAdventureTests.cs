using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using AzureStorageClient.Shared;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;
using UnityEngine;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// Shared adventures in Azure storage: Azurite (started by .ci/run), reached with the title's storage name
    /// and SAS token, at the emulator's endpoints unless NORTATEC_STORAGE_ENDPOINTS names others (as
    /// tests/AzureStorageClient.Tests/AzuriteFixture.cs does). Run this class to publish the sample adventure
    /// as the shared adventure "SharedCellar" for a run of the host.
    /// </summary>
    [Collection("Game")]
    public class SharedAdventureTests
    {
        readonly Game m_game;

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

        /// <summary>
        /// Publishes the sample adventure, renamed, through the game's SharedAdventuresManager.
        /// </summary>
        PlayerAdventureIndex Publish()
        {
            var lua = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TitleContent/IP_Data/TunnelsAndTrolls/Adventures/SampleAdventure.lua"))
                .Replace("Id = \"SampleAdventure\"", "Id = \"SharedCellar\"").Replace("The Goblin Cellar", "The Shared Cellar");
            var index = new PlayerAdventureIndex { Id = "SharedCellar", Name = "The Shared Cellar", IpId = ApplicationViewModel.IpId, Author = "The Sample Guild", FileExtention = "lua" };
            var done = new TaskCompletionSource<CallbackResponse<PlayerAdventureIndex>>();
            Provider.Get<SharedAdventuresManager>().InsertPlayerAdventure(index, System.Text.Encoding.UTF8.GetBytes(lua), done.SetResult);
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "no answer from storage");
            Assert.Equal(CallBackResult.Success, done.Task.Result.Status);
            return done.Task.Result.Result;
        }

        [Fact]
        public void AnAdminPlaysASharedAdventureFromStorage()
        {
            var published = Publish();

            m_game.Run("ShowSetting");
            m_game.Run("Register");
            m_game.Run("Username = admin");
            m_game.Run("Password = secret123");
            m_game.Run("Email = admin@tunnelsandtrolls.test");
            m_game.Run("dialog.Register");
            m_game.Until(() => m_game.View("dialog") == null);
            m_game.Run("Header.BackCommand");

            var library = (ChooseAdventureViewModel)m_game.App.TopLevelView;
            m_game.Until(() => library.AdventureCatalogs.Any(a => a.Data.IsShared && a.Data.StoreItemId == "SharedCellar"));
            var row = m_game.Do(() => library.AdventureCatalogs.ToList().FindIndex(a => a.Data.IsShared && a.Data.StoreItemId == "SharedCellar"));
            m_game.Run("AdventureCatalogs[" + row + "].Select");
            m_game.Run("PlayCommand");

            m_game.Until(() => m_game.App.TopLevelView is AdventureViewModel, 60);
            Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, published.StorageFilename)));
            Assert.Equal("SharedCellar", m_game.Do(() => Provider.Get<IAdventureRunnerSystem>().CurrentAdventure.Adventure.Id));
        }
    }
}
