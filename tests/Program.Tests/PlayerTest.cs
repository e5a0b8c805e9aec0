using System;
using System.IO;
using RobinHood.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Starts the player with a temporary home, as a new user on a clean machine; each step is a typed command.</summary>
    public abstract class PlayerTest : IDisposable
    {
        /// <summary>
        /// Each test gets its own home, removed in Dispose. The assembly runs tests one at a time,
        /// so two players never share a process.
        /// </summary>
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "rh-test-" + Guid.NewGuid().ToString("N"));

        protected RobinHood.Player.Player Player;

        protected string Documents => Path.Combine(Home, "Documents", "Robin Hood Hail to the King");

        protected string Profiles => Path.Combine(Home, ".config", "DalvetraEntertainment", "TaldaRex", "Robin Hood Hail to the King", "CE");

        /// <summary>Starts the game; Unity's play-mode tests run in the editor, where the Preloader leaves the process alive.</summary>
        protected void Start(SystemLanguage language = SystemLanguage.English, string streamingAssets = null)
        {
            Player = new RobinHood.Player.Player { Home = Home, InEditor = true, Language = language };
            // With null, the player keeps its default data folder.
            if (streamingAssets != null)
            {
                Player.StreamingAssets = streamingAssets;
            }
            Player.Start();
        }

        /// <summary>Runs the commands, then returns what <c>show</c> prints.</summary>
        protected string Play(params string[] commands)
        {
            foreach (string command in commands)
            {
                // Every command must print nothing; any output fails the test at that command.
                // Only "show" returns the screen.
                Assert.Equal("", Player.Execute(command));
            }
            return Player.Execute("show");
        }

        /// <summary>Start, wait through the splashes, create the player and close the difficulty window.</summary>
        protected string StartAs(string name)
        {
            Start();
            return Play("wait 8", "type NewPlayer/Name " + name, "click NewPlayer/Ok", "click Difficulty/Ok");
        }

        /// <summary>Copies the game's data to the home, for a test that changes it, and returns the copy's folder.</summary>
        protected string CopyOfStreamingAssets()
        {
            // A new, unstarted Player supplies the default data folder. File.Copy does not
            // overwrite, so this runs once per home.
            string assets = Path.Combine(Home, "StreamingAssets"), source = new RobinHood.Player.Player().StreamingAssets;
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(assets, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return assets;
        }

        /// <summary>Runs the steps and returns what they show; the game logs no exception meanwhile (Unity's log goes to the error output).</summary>
        protected string WithoutException(Func<string> steps)
        {
            TextWriter stderr = Console.Error, log = new StringWriter();
            // The game's log is caught while the steps run.
            Console.SetError(log);
            try
            {
                return steps();
            }
            finally
            {
                // The error output is restored before the check. The check runs even when the
                // steps throw.
                Console.SetError(stderr);
                Assert.DoesNotContain("Exception", log.ToString());
            }
        }

        protected void Restart()
        {
            Player.Quit();
            // The game starts again in English with the default data folder, whatever the first
            // start used.
            Start();
        }

        public void Dispose()
        {
            // Player is null when Start never ran.
            Player?.Quit();
            Directory.Delete(Home, true);
        }
    }
}
