/*
 * Checks the started game held in the shared "Game" collection fixture. The first start must leave
 * the adventure library as the top view, with catalogs, a selected character and Lua character
 * files in the data folder. Every system interface must resolve from Provider. The task manager
 * must run main-thread work inline, hand worker-thread work to the main thread, and hold delayed
 * work back. One test instead launches the host as a separate process twice on a fresh folder, to
 * show that default characters are copied only on a first start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Scripts.Interfaces;
using Assets.ViewModels;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Systems;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using NortaTec.Core.Threading.Interfaces;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// The collection attribute gives every test in this class the same Game instance, so all of
    /// them see one game that has already started rather than starting their own.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        readonly Game m_game;

        public StartTests(Game game)
        {
            m_game = game;
        }

        [Fact]
        public void FirstStartCopiesTheDefaultCharactersAndShowsTheLibrary()
        {
            // The cast fails unless the first start left the adventure library as the top-level
            // view.
            var library = (ChooseAdventureViewModel)m_game.App.TopLevelView;

            Assert.NotEmpty(library.AdventureCatalogs);
            Assert.NotNull(library.SelectedCharacter);
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(m_game.DataFolder, "Characters"), "*.lua"));
        }

        [Fact]
        public void TheStartRegistersEverySystem()
        {
            Assert.All(new object[]
            {
                Provider.Get<ITaskManager>(), Provider.Get<IDataLoader>(), Provider.Get<IDataPersistanceSystem>(),
                Provider.Get<ICharacterManager>(), Provider.Get<IAdventureEngine>(), Provider.Get<ICacheManager>(),
                Provider.Get<IAssetCache>(), Provider.Get<ITemplatizationManager>(), Provider.Get<ILoginManager>(),
                Provider.Get<IUserSystem>(), Provider.Get<IStoreManager>(), Provider.Get<IAdManager>(),
                Provider.Get<IAchievementSystem>(), Provider.Get<SharedAdventuresManager>()
            }, Assert.NotNull);
        }

        [Fact]
        public void TaskManagerRunsInlineOnMainQueuesFromWorkersAndDelays()
        {
            var tasks = Provider.Get<ITaskManager>();
            // Do evaluates on the game's main thread; its managed thread id is the reference for
            // where queued work must run.
            var main = m_game.Do(() => Thread.CurrentThread.ManagedThreadId);

            // Called on the main thread, StartOnMain must run the action before returning, so ran
            // is already true when Do hands it back.
            Assert.True(m_game.Do(() => { var ran = false; tasks.StartOnMain(() => ran = true); return ran; }));

            var ranOn = 0;
            // Called from the test thread, the action is queued instead, so the test polls with
            // Until before comparing thread ids.
            tasks.StartOnMain(() => ranOn = Thread.CurrentThread.ManagedThreadId);
            m_game.Until(() => ranOn != 0);
            Assert.Equal(main, ranOn);

            var delayed = false;
            var queued = Stopwatch.StartNew();
            // Even on the main thread a delayed action must not run inline. The stopwatch, started
            // before queuing, checks that at least 300 ms passed before it ran.
            Assert.False(m_game.Do(() => { tasks.QueueDelayOnMain(() => delayed = true, 300); return delayed; }));
            m_game.Until(() => delayed);
            Assert.True(queued.ElapsedMilliseconds >= 300);
        }

        [Fact]
        public void SecondStartDoesNotCopyTheCharactersAgain()
        {
            // A fresh temp folder makes this the host's first start there; copied is the path the
            // first default character file should get under that folder's Characters directory.
            var folder = Path.Combine(Path.GetTempPath(), "nortatec-start-" + Guid.NewGuid().ToString("N"));
            var copied = Path.Combine(folder, "Characters", Path.GetFileName(
                Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "DefaultCharacters"), "*.lua")[0]));

            StartHost(folder);
            Assert.True(File.Exists(copied));
            // Deleting one copied file lets the second start show whether it copies again: a copy
            // on every start would put the file back.
            File.Delete(copied);
            StartHost(folder);

            Assert.False(File.Exists(copied));
        }

        static void StartHost(string folder)
        {
            // Input is redirected so the host can be told to quit. Output is redirected and read
            // to the end so the child does not stall on a full pipe before WaitForExit, which
            // allows 60 seconds.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "NortaTec.Host.dll"));
            start.ArgumentList.Add(folder);
            using (var host = Process.Start(start))
            {
                host.StandardInput.WriteLine("quit");
                host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
            }
        }
    }
}
