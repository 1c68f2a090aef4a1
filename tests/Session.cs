// The test helper: a fresh start of the program through the player, in its own persistent data
// folder, with the player's commands and its screen read back.
using System;
using System.IO;
using ChemPlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class Session : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "chem-tests-" + Guid.NewGuid().ToString("N"));
        public readonly StringWriter Output = new StringWriter();
        public readonly Player Player;

        public Session()
        {
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            Player = new Player(Output);
            Player.Start();
        }

        /// <summary>Starts the program again, keeping the persistent data.</summary>
        public void Restart() => Player.Start();

        /// <summary>Runs the commands, one a line; returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            int from = Output.GetStringBuilder().Length;
            foreach (string c in commands) Player.Execute(c);
            return Output.ToString().Substring(from);
        }

        public string Show(string path = "") => Player.Show(path);
        public GameObject Find(string path) => Player.Find(path);

        /// <summary>Starts and goes past the start-up screen to the welcome screen, then opens a scene.</summary>
        public Session Open(string scene)
        {
            Run("wait " + (ShellScenes.StartDelay + 1), "click Canvas/Screens/" + scene);
            return this;
        }

        /// <summary>Starts afresh with one scene, made by the given builder: for the parts that
        /// screens share (the keyboards, the file browser), tried before a screen uses them.</summary>
        public Session Build(Action scene)
        {
            Player.Start(new[] { ("Scene", scene) });
            return this;
        }

        public void Dispose()
        {
            Host.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
