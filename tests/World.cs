/*
 * Builds a separate, isolated game run for each test and tears it down again. The constructor
 * gives the run a unique temp folder through GAME_DATA_DIR and resets the Driver. It clears the
 * store that an earlier run's Purchaser cached in a static field, sends output to Logs, then loads
 * the scene and lets it settle. Parallel tests are disabled for the whole assembly because all
 * runs share static state. Dispose fails the test if the Driver recorded any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh engine world for one test: an empty data folder, the host's scenes and prefabs, logs collected.</summary>
    public class World : IDisposable
    {
        public readonly List<string> Logs = new List<string>();
        public readonly string DataDir;

        public World(string scene = "MainMenu")
        {
            // A new GUID per run keeps one test's saved files out of the next one's folder.
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Driver.Reset();
            // Each World is a new run of the game: the store an earlier run's Purchaser set up goes with that run.
            typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Driver.Output = Logs.Add;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Scenes.RegisterAll();
            // Passing a null scene registers the scenes but loads none, so the test can load one
            // itself.
            if (scene != null)
            {
                Driver.LoadScene(scene);
                Driver.RunSeconds(Commands.SettleSeconds);
            }
        }

        public GameObject Find(string path)
        {
            GameObject go = Commands.Resolve(path);
            Assert.True(go != null, "no object " + path);
            return go;
        }

        /// <summary>
        /// Find asserts that the object exists, but the component can still be null if it is
        /// missing.
        /// </summary>
        public T Get<T>(string path) { return Find(path).GetComponent<T>(); }

        public void Click(string path, float settleSeconds = Commands.SettleSeconds)
        {
            // Clicking fails the test when the Driver reports the click did not reach the object,
            // then lets the scene settle.
            Assert.True(Driver.Click(Find(path)), "cannot click " + path);
            Driver.RunSeconds(settleSeconds);
        }

        public void Key(KeyCode key, float settleSeconds = Commands.SettleSeconds)
        {
            Driver.PressKey(key);
            Driver.RunSeconds(settleSeconds);
        }

        public void Type(string path, string text)
        {
            Assert.True(Driver.Type(Find(path), text), "cannot type into " + path);
        }

        public bool Visible(string path)
        {
            // Unlike Find, this does not assert, so tests can check that an object is absent or
            // inactive.
            GameObject go = Commands.Resolve(path);
            return go != null && go.activeInHierarchy;
        }

        public void Dispose()
        {
            // Output goes back to the console before the exception check, so a failing Dispose
            // does not leave it pointing at this run's Logs.
            Driver.Output = Console.WriteLine;
            Assert.Empty(Driver.Exceptions);
        }
    }
}
