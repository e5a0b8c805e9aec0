/*
 * Drives the game through typed commands from a new profile and checks the text that show prints
 * for the map. It covers which levels are locked, open, starred or selected, what the tooltips
 * say, when the comics and the map tutorial appear and go, the achievement sprites and progress,
 * and the cheat button. ToMap creates a player and opens the map. Won edits level results in the
 * active profile, so a test leaves the map and opens it again before checking them. Every Play
 * step must print nothing, or the test fails at that step.
 */
using System.IO;
using Belmera.Common.Profiles;
using Profile;
using Xunit;

namespace Program.Tests
{
    /// <summary>The map: levels, comics, the map tutorial, achievements and the cheat button, and the rules they rest on.</summary>
    public class MapTests : PlayerTest
    {
        /// <summary>
        /// Looks up the active profile on each access, so after Restart it gives whatever profile
        /// the game holds then.
        /// </summary>
        private static CountryHeroesPlayerProfile Profile => ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

        /// <summary>
        /// Returns what show prints one second after pressing Play on the menu, including any comic
        /// drawn over the map.
        /// </summary>
        private string ToMap(string name = "Robin")
        {
            StartAs(name);
            return Play("click Menu/Play", "wait 1");
        }

        /// <summary>
        /// Marks a level complete in chapter 1 with the given stars by editing its result in place;
        /// the map only shows it once it is opened again.
        /// </summary>
        private static void Won(string level, int stars)
        {
            LevelResult result = Profile.GetLevelResult(level);
            result.Complete = true;
            result.StarsCount = stars;
            result.Chapter = 1;
        }

        [Fact]
        public void Map_HoveringALevelShowsItsTooltipAndADoubleClickPlaysIt()
        {
            // On a new profile Level1 is selected; its tooltip shows a developer score and 0 of 3
            // hidden objects.
            Assert.Contains("Content/Level1: button icon level selected", ToMap());
            string hovered = Play("enter Level1");
            Assert.Contains("LevelTooltip/Name: \"Level 1\"", hovered);
            Assert.Contains("LevelTooltip/Setting: \"Sherwood\"", hovered);
            Assert.Contains("LevelTooltip/DeveloperScore: \"Developer score: 3000\"", hovered);
            Assert.Contains("LevelTooltip/Found: \"Hidden objects found: 0/3\"", hovered);
            // The exit ends the hover before the double click, which loads scene level_1 within a
            // second.
            Assert.Contains("scene level_1", Play("exit Level1", "doubleclick Level1", "wait 1"));
        }

        [Fact]
        public void Levels_OpenAfterTheOneBeforeWithTheirStarsAndTheBonusByTotalStars()
        {
            string locked = ToMap();
            // Before any win Level2 is disabled and fog lies over the map.
            Assert.Contains("Content/Level2: button icon level (disabled)", locked);
            Assert.Contains("Content/Fog: image fog", locked);
            Assert.Contains("Tooltip/Text: \"Bonus levels open as you win stars\"", Play("enter Bonus1"));
            // Three stars plus two, five in total here, are enough to open Bonus1 and lift the
            // fog.
            Won("level_1", 3);
            Won("level_2", 2);
            // Going back and pressing Play again rebuilds the map from the edited results.
            string open = Play("click Menu/Back", "wait 1", "click Menu/Play", "wait 1");
            // The trailing newline checks that nothing such as selected follows stars3; the
            // selection is now on Level2.
            Assert.Contains("Content/Level1: button icon stars3\n", open);
            Assert.Contains("Content/Level2: button icon stars2 selected", open);
            Assert.Contains("Content/Bonus1: button icon level\n", open);
            Assert.DoesNotContain("Fog", open);
            // A bonus level's tooltip counts gold out of 100 instead of hidden objects.
            Assert.Contains("LevelTooltip/Found: \"Gold found: 0/100\"", Play("enter Bonus1"));
        }

        [Fact]
        public void SecondClick_PlaysOnlyWhenSoonAfterTheFirst()
        {
            ToMap();
            // Two clicks half a second apart leave the game on the map, so 0.5 s is already too
            // slow for the second click to play.
            Assert.Contains("scene Map", Play("click Level1", "wait 0.5", "click Level1", "wait 1"));
        }

        [Fact]
        public void ComicAndMapTutorial_ShowFrameByFrameAndStepByStep()
        {
            // The first visit to the map opens the start comic and no tutorial.
            string comic = ToMap();
            Assert.Contains("Comics/Text: \"The Sheriff of Nottingham takes the people's last bread.\"", comic);
            // The start comic has two frames: the first Next shows the second, the next one closes
            // it.
            Assert.Contains("Comics/Frame: image comic_start_2", Play("click Comics/Next"));
            Assert.DoesNotContain("Comics/", Play("click Comics/Next"));
            Assert.DoesNotContain("MapTutorial/", comic);
            // Two stars on level_1 bring that level's comic and a tutorial step saying Level 2 is
            // open.
            Won("level_1", 2);
            string after = Play("click Menu/Back", "wait 1", "click Menu/Play", "wait 1");
            Assert.Contains("Comics/Frame: image comic_level_1_1", after);
            Assert.Contains("MapTutorial/Text: \"Level 2 is open: click it, click again to play\"", after);
            // The comic is closed before the tutorial is clicked; that click moves to the Upgrades
            // step with an arrow, and one more ends the tutorial.
            string second = Play("click Comics/Next", "click MapTutorial");
            Assert.Contains("MapTutorial/Text: \"Spend your gold on the heroes' abilities: press Upgrades\"", second);
            Assert.Contains("MapTutorial/Arrow: image arrow", second);
            Assert.DoesNotContain("MapTutorial/", Play("click MapTutorial"));
        }

        [Fact]
        public void Comic_ShowsOnlyOnce()
        {
            ToMap();
            Play("click Comics/Next", "click Comics/Next");
            // Restart keeps the same Home, so the profile stays and wait 9 alone passes the
            // splashes to the menu.
            Restart();
            Assert.DoesNotContain("Comics/", Play("wait 9", "click Menu/Play", "wait 1"));
        }

        [Fact]
        public void Achievements_WonShowTheirSpriteAndHoveringShowsProgress()
        {
            // Starts without ToMap so the profile is edited before the map is first built.
            StartAs("Robin");
            Won("level_1", 3);
            Profile.CompleteAchievement("UI_achiv_chapter1");
            string map = Play("click Menu/Play", "wait 1");
            Assert.Contains("Achievements/Achievement_chapter1: image UI_achiv_chapter1_won", map);
            Assert.Contains("Achievements/Achievement_hob: image achievement_locked", map);
            // One won level gives chapter 1 a progress of 1/3.
            Assert.Contains("AchievementTooltip/Description: \"<size=30><color=#0c4e07>Chapter 1</color></size>\\n<color=#45240c>Complete chapter 1</color>\\n<color=#45240c>1/3</color>\"",
                Play("enter Achievement_chapter1"));
            // Sharp eye counts the hidden objects found
            Assert.Contains("<color=#45240c>0/129</color>", Play("exit Achievement_chapter1", "enter Achievement_hob"));
            // Plays level_1 up to one found hidden object, then loads the map directly, which
            // raises the count to 1 of 129.
            Play("load level_1", "wait 2", "click Dialog/Ok", "click HeroesSelection/John", "click HeroesSelection/Robin", "click HeroesSelection/Ok", "click HiddenObject", "load Map", "wait 1");
            Assert.Contains("<color=#45240c>1/129</color>", Play("enter Achievement_hob"));
        }

        [Fact]
        public void CheatButton_IsThereOnlyWithCheatsOn()
        {
            // With the unchanged data the map has no cheat button.
            Assert.DoesNotContain("Unlock next level", ToMap());
            // The player is quit before starting again with a copy of the data that holds an extra
            // empty file.
            Player.Quit();
            string assets = CopyOfStreamingAssets();
            File.WriteAllText(Path.Combine(assets, "SamIsADirtyCheater"), "");
            Start(streamingAssets: assets);
            Assert.Contains("GUI: button \"Unlock next level\"", Play("wait 9", "click Menu/Play", "wait 1"));
            // The cheat gives Level1 three stars and opens Level2; the trailing newline checks
            // Level2 is not selected.
            string unlocked = Play("click Unlock next level");
            Assert.Contains("Content/Level1: button icon stars3", unlocked);
            Assert.Contains("Content/Level2: button icon level\n", unlocked);
        }
    }
}
