/*
 * Runs the game on a background thread that alternates one engine tick with queued work, so tests
 * on other threads pass every read and action through Do, which blocks until the loop has run it
 * and rethrows anything it threw. The constructor points the Application paths at a fresh
 * temporary folder, starts the loop, builds the scene on it, and then uses Until to wait for
 * startup to settle. Run builds on Do to feed a typed line to the bound UI, then checks the
 * exception log and the newly printed screen text for failures. Screen, View and Until all read
 * state through the same loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.ViewModels;
using NortaTec.Host;
using SimpleBind.DataBinding;
using UnityEngine;
using Xunit;

namespace Assets.Tests
{
    /// <summary>
    /// The game started as the host starts it, in a fresh data folder, with its frame loop on a thread of
    /// its own. Tests hand it work and typed lines through Do, Run and Until, and read the views.
    /// </summary>
    public class Game : IDisposable
    {
        /// <summary>
        /// Work queued by Do from test threads; only the loop thread takes from it, so everything
        /// that touches the scene runs there, one item at a time and in order.
        /// </summary>
        readonly BlockingCollection<Action> m_work = new BlockingCollection<Action>();
        /// <summary>
        /// Everything the bound UI prints accumulates here; Run compares the length before and
        /// after a line to isolate what that line printed.
        /// </summary>
        readonly StringWriter m_screen = new StringWriter();
        readonly Thread m_loop;
        /// <summary>
        /// Volatile so the loop thread sees the false that Dispose writes from another thread.
        /// </summary>
        volatile bool m_running = true;
        GameObject m_application;

        public Game()
        {
            // A new GUID per instance keeps saved data from earlier runs out of this game.
            DataFolder = Path.Combine(Path.GetTempPath(), "nortatec-tests-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = DataFolder;
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            Application.temporaryCachePath = Path.Combine(DataFolder, "Temp");
            Debug.Console = null;

            // A background thread, so a loop that has not stopped within Dispose's wait cannot
            // keep the test process alive.
            m_loop = new Thread(Loop) { IsBackground = true };
            m_loop.Start();
            // Scene building runs on the loop thread like all other engine work; Ui and
            // m_application are set there before the wait below reads App.
            Do(() =>
            {
                GameObject canvas, splash;
                Program.BuildScene(out m_application, out canvas, out splash);
                Ui = new BoundUi(m_screen, m_application.GetComponent<BindingContext>(), canvas.transform, splash);
            });
            // Construction blocks until the adventure library is the top-level view with no dialog
            // open, so every test starts from that state.
            Until(() => App != null && App.TopLevelView is ChooseAdventureViewModel && View("dialog") == null);
        }

        public string DataFolder { get; private set; }

        public BoundUi Ui { get; private set; }

        public ApplicationViewModel App
        {
            get { return m_application.GetComponent<BindingContext>().Value as ApplicationViewModel; }
        }

        /// <summary>
        /// One of the views on screen: dialog, scene, overlay, view or top.
        /// </summary>
        public object View(string name)
        {
            // FirstOrDefault on a missing key yields the default pair, whose Value is null, so an
            // absent view gives null.
            return Do(() => Ui.Roots().FirstOrDefault(r => r.Key == name).Value);
        }

        /// <summary>
        /// Types a line as the player does; fails when the path is unknown or the command throws.
        /// </summary>
        public void Run(string line)
        {
            Exception error = null;
            // Only exception-type log messages fail the line; the ?? keeps the first one and drops
            // later ones.
            Application.LogCallback onLog = (text, trace, type) =>
            {
                if (type == LogType.Exception)
                    error = error ?? new Exception(text + "\n" + trace);
            };
            var before = m_screen.ToString().Length;
            Do(() =>
            {
                // The handler is attached only around Handle, on the loop thread, so log messages
                // from other frames are not blamed on this line.
                Application.logMessageReceived += onLog;
                try { Ui.Handle(line); }
                finally { Application.logMessageReceived -= onLog; }
            });
            var printed = m_screen.ToString().Substring(before);
            Assert.True(error == null, line + ": " + error);
            // Output that starts with "No " or contains "cannot run now" counts as a refused line,
            // even when nothing threw.
            Assert.False(printed.StartsWith("No ") || printed.Contains("cannot run now"), line + ": " + printed);
        }

        public T Do<T>(Func<T> func)
        {
            // Do(Action) returns only after func has run, so reading result here sees the value
            // func set.
            var result = default(T);
            Do(() => { result = func(); });
            return result;
        }

        public void Do(Action action)
        {
            // Called from the loop itself, queuing would deadlock, because the loop would be
            // waiting on work that only it can take; so the action runs inline.
            if (Thread.CurrentThread == m_loop)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                // Exceptions are caught inside the work item so the loop thread keeps running; the
                // finally releases the waiting caller whether or not the action threw.
                m_work.Add(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                // Fails the test when the loop has not run the action within 60 seconds.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "the frame loop did not answer");
            }
            // The loop's exception is rethrown on the caller's thread under the same message, with
            // the original kept as InnerException.
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>
        /// Lets frames run until the condition holds on the main thread.
        /// </summary>
        public void Until(Func<bool> condition, int seconds = 30)
        {
            // Each check is a round trip through the loop, and frames run between checks, which
            // are about 20 ms apart.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!Do(condition))
            {
                // On timeout the assert message carries the whole refreshed screen, showing what
                // the game displayed.
                Assert.True(DateTime.UtcNow < end, "timed out waiting; screen:\n" + Screen());
                Thread.Sleep(20);
            }
        }

        public string Screen()
        {
            return Do(() => { Ui.Refresh(true); return m_screen.ToString(); });
        }

        void Loop()
        {
            while (m_running)
            {
                // One tick per pass, then queued work until none arrives for 5 ms, so a test's
                // requests run between frames and never inside one.
                EngineLoop.Tick();
                Action action;
                while (m_work.TryTake(out action, 5))
                    action();
            }
        }

        public void Dispose()
        {
            // The loop finishes its current pass and exits; Join waits up to 5 seconds for that.
            m_running = false;
            m_loop.Join(5000);
        }
    }

    /// <summary>
    /// Tests marked with the "Game" collection share one Game, created once and disposed after the
    /// collection, and xUnit runs tests within a collection one at a time.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<Game>
    {
    }
}
