using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using EngineHost;
using HoneyClicker;
using HoneyClicker.Example;
using HoneyClicker.Model;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HoneyClicker.Tests
{
    /// <summary>
    /// Builds the scene as the start does, in a data folder emptied before each test, and drives it
    /// through the host.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private readonly List<GameObject> roots = new List<GameObject>();

        [ModuleInitializer]
        internal static void UseTestDataFolder()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "honeyclicker-tests-" + Environment.ProcessId));
        }

        protected SceneTest()
        {
            foreach (string file in Directory.GetFiles(Application.persistentDataPath))
            {
                File.Delete(file);
            }
        }

        protected static Game Game
        {
            get { return GameController.Instance.game; }
        }

        protected void StartGame()
        {
            roots.AddRange(GameScene.Build());
            Host.Frame();
            Host.Frame();
        }

        /// <summary>
        /// A GameController alone, loading the saved game as if that many seconds had passed.
        /// </summary>
        protected GameController StartController(float secondsFromLastSession)
        {
            GameObject go = new GameObject("GameController");
            go.SetActive(false);
            GameController controller = go.AddComponent<GameController>();
            controller.secondsFromLastSession = secondsFromLastSession;
            roots.Add(go);
            go.SetActive(true);
            return controller;
        }

        protected void StopGame()
        {
            roots.ForEach(UnityEngine.Object.Destroy);
            roots.Clear();
        }

        public void Dispose()
        {
            StopGame();
        }

        /// <summary>
        /// The number of the first control whose line holds the label, after the line that holds
        /// the text when one is given.
        /// </summary>
        protected static int Control(string label, string after = "")
        {
            bool found = after.Length == 0;
            foreach (string line in Host.Screen().Split('\n'))
            {
                found = found || line.Contains(after);
                if (found && line.StartsWith("[") && line.Contains(label))
                {
                    return int.Parse(line.Substring(1, line.IndexOf(']') - 1));
                }
            }
            throw new InvalidOperationException("No control " + label + " on the screen:\n" + Host.Screen());
        }

        protected static void Click(string label, string after = "")
        {
            Host.Click(Control(label, after));
            Host.Frame();
        }

        /// <summary>
        /// Clicks a tab and waits for its slide to end.
        /// </summary>
        protected static void OpenTab(string label)
        {
            Click(label);
            Host.Wait(1);
        }

        protected static long Money
        {
            get { return long.Parse(Game.mainResourceCounter.ToString()); }
            set
            {
                Game.mainResourceCounter = value;
                Host.Frame();
            }
        }
    }
}
