// Stands in for the Unity engine host/player and the bound UI (part 1: the player). It sets the data
// paths and reachability, builds the objects the game's scenes carry, runs the frame loop (EngineLoop.Tick
// about every 16 ms) and, between frames, hands the lines typed on stdin to the UI stand-in (BoundUi.cs).
// Usage: NortaTec.Host [data folder] [--offline]. The PlayFab stand-in reads TitleContent/Title.json beside the
// binary unless NORTATEC_TITLE_FILE names another title file.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts;
using DiceMaster;
using SimpleBind.DataBinding;
using UnityEngine;
using UnityEngine.UI;

namespace NortaTec.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var dataFolder = Path.GetFullPath(args.FirstOrDefault(a => !a.StartsWith("--")) ?? Path.Combine(home, ".nortatec-adventures"));
            var baseFolder = AppContext.BaseDirectory;
            Application.persistentDataPath = dataFolder;
            Application.streamingAssetsPath = Path.Combine(baseFolder, "StreamingAssets");
            Application.temporaryCachePath = Path.Combine(Path.GetTempPath(), "nortatec-adventures");
            Application.internetReachability = args.Contains("--offline") ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

            // The engine's log goes to Player.log in the data folder (LoggingHooks also sends Console
            // output there); errors show on screen too.
            var screen = TextWriter.Synchronized(Console.Out);
            Debug.Console = TextWriter.Synchronized(new StreamWriter(Path.Combine(Application.persistentDataPath, "Player.log"), false) { AutoFlush = true });
            Application.logMessageReceived += (text, trace, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                {
                    screen.WriteLine("! " + text + (type == LogType.Exception ? " " + trace.Trim().Split('\n')[0].Trim() : string.Empty));
                }
            };
            screen.WriteLine("NortaTec adventures, data in " + dataFolder + (args.Contains("--offline") ? " (offline)" : string.Empty));

            GameObject application, canvas, splash;
            BuildScene(out application, out canvas, out splash);
            var ui = new BoundUi(screen, application.GetComponent<BindingContext>(), canvas.transform, splash);
            ui.Help();

            var lines = new ConcurrentQueue<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                lines.Enqueue("quit");
            });
            reader.IsBackground = true;
            reader.Start();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                lines.Enqueue("quit");
            };

            var running = true;
            for (var frame = 1; running; frame++)
            {
                EngineLoop.Tick();
                string line;
                while (running && lines.TryDequeue(out line))
                {
                    running = ui.Handle(line);
                }
                if (running && frame % 6 == 0)
                {
                    ui.Refresh(false);
                }
                Thread.Sleep(16);
            }

            // As the player does on quit: the scene is unloaded and the player prefs are written.
            UnityEngine.Object.DestroyImmediate(application);
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>
        /// The objects of the scenes: the UI canvas with the dialog prefabs, the splash screen, the dice
        /// table, and the application object with the managers and, last, the start.
        /// </summary>
        public static void BuildScene(out GameObject application, out GameObject canvas, out GameObject splash)
        {
            canvas = new GameObject("Canvas");
            var blockOverlay = Prefab("BlockOverlay");
            blockOverlay.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
            var dialogContent = Prefab("DialogContent");
            dialogContent.AddComponent<BindingContext>();

            splash = new GameObject("Splash");
            var fader = splash.AddComponent<Fader>();
            fader.fadeTarget = splash.AddComponent<Image>();
            fader.fadeTarget.color = new Color(0f, 0f, 0f, 1f);

            var diceRoller = new GameObject("DiceRoller");
            new GameObject("Floor").transform.SetParent(diceRoller.transform, false);

            application = new GameObject("Application");
            application.SetActive(false);
            application.AddComponent<LoggingHooks>();
            application.AddComponent<LogRouter>();
            application.AddComponent<AnalyticsManager>();
            application.AddComponent<GameAnalyticsManager>();
            application.AddComponent<SoundManager>();
            application.AddComponent<ProgressIndicatorManager>();
            var dialogManager = application.AddComponent<DialogManager>();
            dialogManager.ParentTransform = canvas.transform;
            dialogManager.BlockOverlay = blockOverlay;
            dialogManager.DialogContent = dialogContent;
            var diceSystem = application.AddComponent<DiceSystem>();
            diceSystem.Generator = DiceGenerator(application, diceRoller, "PlayerSpawner");
            diceSystem.EnemyDiceGenerator = DiceGenerator(application, diceRoller, "EnemySpawner");
            diceSystem.DiceRoller = diceRoller;
            diceSystem.Canvas = canvas;
            application.AddComponent<LoginManagerHook>().StartViewFader = fader;
            application.AddComponent<BindingContext>();
            application.AddComponent<ApplicationStart>();
            diceRoller.SetActive(false);
            application.SetActive(true);
        }

        private static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab;
        }

        private static DiceMasterGenerator DiceGenerator(GameObject owner, GameObject diceRoller, string spawnerName)
        {
            var spawner = new GameObject(spawnerName);
            spawner.transform.SetParent(diceRoller.transform, false);
            var generator = owner.AddComponent<DiceMasterGenerator>();
            generator.spawner = spawner.AddComponent<Spawner>();
            return generator;
        }
    }
}
