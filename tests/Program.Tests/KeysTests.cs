using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The keys in level_2: Escape, and the screenshot keys that only cheats (the SamIsADirtyCheater file) turn on.</summary>
    public class KeysTests : PlayerTest
    {
        /// <summary>
        /// The screenshots go under the home, so each test sees only its own.
        /// </summary>
        private string Screenshots => Path.Combine(Home, "StreamingAssets", "Screenshots");

        /// <summary>
        /// A new player in level_2 with the game's data copied to the home, the cheat file there or not.
        /// The level part runs as a built game (not the editor, where the level turns cheats on), then the editor is back for the Preloader.
        /// </summary>
        private string Level2(bool cheater, params string[] commands)
        {
            string data = CopyOfStreamingAssets();
            if (cheater)
            {
                // The file is written empty; the test relies on its name alone.
                File.WriteAllText(Path.Combine(data, "SamIsADirtyCheater"), "");
            }
            Start(streamingAssets: data);
            // Eight seconds get past the splashes to the new player's window.
            Play("wait 8", "type NewPlayer/Name Robin", "click NewPlayer/Ok", "click Difficulty/Ok");
            // This is set only around the level and reset in finally, so a failure never leaves
            // later tests running as a built game.
            Application.isEditor = false;
            try
            {
                Play("load level_2", "wait 1", "click HeroesSelection/Robin", "click HeroesSelection/John", "click HeroesSelection/Ok", "wait 1");
                return Play(commands);
            }
            finally
            {
                Application.isEditor = true;
            }
        }

        [Fact]
        public void Escape_OpensTheMenuOrClosesTheWindow_CheatsSaveAScreenshotAndHideTheUI()
        {
            Assert.Contains("Pause/Close: button \"Close\"", Level2(true, "key Escape"));
            string closed = Play("key Escape");
            Assert.DoesNotContain("Pause/", closed);
            Assert.Contains("UI/Menu: button icon menu", closed);

            Play("key F5");
            // The file name is made of the level and the 1920x1080 window size.
            Assert.True(File.Exists(Path.Combine(Screenshots, "level_2_1920x1080.png")));
            // The first F6 hides the UI and the second shows it again.
            Assert.Contains("\nUI: (hidden)\n", Play("key F6"));
            Assert.DoesNotContain("UI: (hidden)", Play("key F6"));
        }

        [Fact]
        public void F5_DoesNothingWithoutCheats()
        {
            string shown = Level2(false, "key F5", "key F6");
            // Without the cheat file neither key has an effect: no image is written and the UI
            // stays shown.
            Assert.Empty(Directory.GetFiles(Screenshots, "*.png"));
            Assert.DoesNotContain("UI: (hidden)", shown);
        }
    }
}
