using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// The tests' shared start: a program restart behind the anti-tamper check (the loading scene
    /// built by the start's own builder without HackCheck, then the "game" scene), frames stepped in
    /// game time, and the player's view of it: objects found by path, taps, the text a label shows,
    /// and every message the game logged.
    /// </summary>
    public static class GameTest
    {
        /// <summary>Everything logged since the last Start (or Restart).</summary>
        public static readonly List<LogEntry> Logs = new List<LogEntry>();

        public struct LogEntry
        {
            public LogType Type;
            public string Message;
            public string StackTrace;

            public override string ToString()
            {
                return Type + ": " + Message + (string.IsNullOrEmpty(StackTrace) ? "" : "\n" + StackTrace);
            }
        }

        /// <summary>
        /// Restarts the program with a fresh, empty PlayerPrefs file (or the current one when
        /// keepPrefs, as a second launch would), builds the loading scene without HackCheck and the
        /// game scene, and steps frames until the game is up.
        /// </summary>
        public static void Start(bool keepPrefs = false)
        {
            if (!keepPrefs)
            {
                PlayerLoop.PrefsPath = NewPrefsPath();
            }
            PlayerLoop.Reset();
            ListenToLogs();
            Scenes.Register();
            PlayerLoop.Build(() => Scenes.Loading(false));
            PlayerLoop.LoadScene(Scenes.GameScene);
            StepUntil(() => ProductionPanel.GetClickResourceButton() != null, 30, "the game scene to start");
            // TutorialManager waits one frame before it reads the saved step.
            PlayerLoop.Step(2);
        }

        static string lastPrefsPath;

        /// <summary>
        /// A new PlayerPrefs file path in the temp directory (the file does not exist yet). The file
        /// of the previous fresh start is deleted.
        /// </summary>
        public static string NewPrefsPath()
        {
            if (lastPrefsPath != null && File.Exists(lastPrefsPath))
            {
                File.Delete(lastPrefsPath);
            }
            lastPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Guid.NewGuid().ToString("N") + ".json");
            return lastPrefsPath;
        }

        /// <summary>Listens on Application.logMessageReceived from now on, into a cleared Logs.</summary>
        public static void ListenToLogs()
        {
            Application.logMessageReceived -= OnLog;
            Application.logMessageReceived += OnLog;
            lock (Logs)
            {
                Logs.Clear();
            }
        }

        static void OnLog(string message, string stackTrace, LogType type)
        {
            lock (Logs)
            {
                Logs.Add(new LogEntry { Type = type, Message = message, StackTrace = stackTrace });
            }
        }

        /// <summary>The logged errors, exceptions and failed asserts.</summary>
        public static List<LogEntry> Errors()
        {
            var errors = new List<LogEntry>();
            lock (Logs)
            {
                foreach (LogEntry e in Logs)
                {
                    if (e.Type == LogType.Error || e.Type == LogType.Exception || e.Type == LogType.Assert)
                    {
                        errors.Add(e);
                    }
                }
            }
            return errors;
        }

        /// <summary>Steps single frames until done() holds; throws after maxFrames.</summary>
        public static void StepUntil(Func<bool> done, int maxFrames, string what)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                {
                    return;
                }
                PlayerLoop.Step();
            }
            if (!done())
            {
                throw new TimeoutException("Waited " + maxFrames + " frames for " + what + "." + ErrorSummary());
            }
        }

        /// <summary>
        /// Steps frames of frameTime game seconds, with real time between them for an answer from
        /// the network, until done() holds; throws after 20 s of real time.
        /// </summary>
        public static void WaitFor(Func<bool> done, string what, float frameTime = 1f / 30f)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > 20)
                {
                    throw new TimeoutException("Waited 20 s for " + what + "." + ErrorSummary());
                }
                Thread.Sleep(2);
                PlayerLoop.Step(1, frameTime);
            }
        }

        /// <summary>
        /// The game's server stand-in on its usual ports of this machine, with the game's server
        /// name pointed at it. Another test process may hold the ports for a while.
        /// </summary>
        public static GameServer StartServer()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "localhost");
            for (int i = 0; ; i++)
            {
                GameServer server = new GameServer();
                try
                {
                    server.Start();
                    return server;
                }
                catch (IOException) when (i < 120)
                {
                    server.Stop();
                    Thread.Sleep(500);
                }
            }
        }

        static string ErrorSummary()
        {
            List<LogEntry> errors = Errors();
            return errors.Count == 0 ? "" : " First logged error: " + errors[0];
        }

        /// <summary>
        /// The object at a path from a root object ("Canvas/PanelSwitcher/Building"), active or
        /// not; null when there is none. Unlike Transform.Find it never makes the path.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            GameObject root = GameObject.Find("/" + parts[0]);
            if (root == null)
            {
                return null;
            }
            Transform current = root.transform;
            for (int i = 1; i < parts.Length && current != null; i++)
            {
                Transform next = null;
                foreach (Transform t in current.GetComponentsInChildren<Transform>(true))
                {
                    if (t.parent == current && t.name == parts[i])
                    {
                        next = t;
                        break;
                    }
                }
                current = next;
            }
            return current == null ? null : current.gameObject;
        }

        /// <summary>The object at path; fails the test when it is missing.</summary>
        public static GameObject Get(string path)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                throw new InvalidOperationException("No object at " + path);
            }
            return go;
        }

        /// <summary>Taps the object at path as a finger would, then runs one frame.</summary>
        public static void Tap(string path)
        {
            Tap(Get(path));
        }

        public static void Tap(GameObject go)
        {
            PlayerLoop.Tap(go);
            PlayerLoop.Step();
        }

        /// <summary>The Text on the object at path (not one added by the lookup).</summary>
        public static Text Label(string path)
        {
            GameObject go = Get(path);
            foreach (Text t in go.GetComponentsInChildren<Text>(true))
            {
                if (t.gameObject == go)
                {
                    return t;
                }
            }
            throw new InvalidOperationException("No Text on " + path);
        }

        /// <summary>The text the player reads on the object at path.</summary>
        public static string Read(string path)
        {
            return Label(path).text;
        }

        /// <summary>The scene object of a panel ("Canvas/BuildingPanel").</summary>
        public static string PanelPath(PanelType type)
        {
            return "Canvas/" + type + "Panel";
        }

        /// <summary>The name of the content each panel loads under its "Content".</summary>
        public static readonly Dictionary<PanelType, string> ContentNames = new Dictionary<PanelType, string>
        {
            { PanelType.Population, "PopulationContent" },
            { PanelType.Building, "BuildingContent" },
            { PanelType.Upgrade, "UpgradeContent" },
            { PanelType.Deity, "DeityContent" },
            { PanelType.Conquest, "ConquestContent" },
            { PanelType.Trade, "TradeContent" },
            { PanelType.Help, "HelpContent" },
            { PanelType.Clans, "ClanContent" },
            { PanelType.Achievements, "AchievementContent" },
            { PanelType.Rank, "RankContent" },
        };

        /// <summary>
        /// Opens a panel with its bottom tab, as the player does, and steps frames until its
        /// content is loaded and its loading cover is hidden. Returns the panel object.
        /// </summary>
        public static GameObject OpenPanel(PanelType type, int maxFrames = 120)
        {
            Tap("Canvas/PanelSwitcher/" + type);
            GameObject panel = Get(PanelPath(type));
            if (type == PanelType.Production)
            {
                // Production shows again after the backdrop's 0.125 s animation.
                GameObject content = Get(PanelPath(type) + "/Content");
                StepUntil(() => content.activeSelf, maxFrames, "the production panel to show");
            }
            else
            {
                GameObject loading = Get(PanelPath(type) + "/Loading");
                string loaded = PanelPath(type) + "/Content/" + ContentNames[type];
                StepUntil(() => Find(loaded) != null && Find(loaded).activeInHierarchy && !loading.activeSelf,
                    maxFrames, "the " + type + " panel to load");
            }
            return panel;
        }
    }
}
