/*
 * Drives level_1 and the end of level_2 through text commands given to Play, then checks the
 * returned text for states, sprites, positions and UI values. Most tests chain two helpers. Heroes
 * creates the player, optionally sets the difficulty and brings John and Robin to base, and
 * WinAfter then finishes level_1 after a chosen delay. Because most asserts search for substrings,
 * many expected strings end at a decimal point, a comma or a newline to pin how much of a value
 * must match. The win tests also read the saved LevelResult straight from the active profile.
 */
using Belmera.Common.Profiles;
using Profile;
using Xunit;

namespace Program.Tests
{
    /// <summary>Playing level_1 (heroes, tasks, producers, abilities, good deeds, dialogs, winning, hidden objects) and level_2's end, and the rules they rest on.</summary>
    public class LevelTests : PlayerTest
    {
        /// <summary>
        /// Ability buttons are numbered in the order the heroes were chosen. Heroes picks John
        /// first, so his button is #1 and Robin's is #2.
        /// </summary>
        private const string JohnsAbility = "BonusButton(Clone)/Button#1";

        private const string RobinsAbility = "BonusButton(Clone)/Button#2";

        /// <summary>A new player in level_1: the dialog read, John and then Robin chosen (the ability buttons in that order), both at base.</summary>
        private string Heroes(string difficulty = null)
        {
            StartAs("Robin");
            if (difficulty != null)
            {
                // The difficulty is set from the main menu before level_1 loads, so the whole run
                // is played in that mode. With null, the new player's default is kept, and the
                // Difficulty window shows that default as Normal.
                Play("click Menu/Difficulty", "click Difficulty/" + difficulty, "click Difficulty/Ok");
            }
            // The final wait 5 lets both chosen heroes reach base, so tests begin with Heroes 2.
            return Play("load level_1", "wait 2", "click Dialog/Ok", "click HeroesSelection/John", "click HeroesSelection/Robin", "click HeroesSelection/Ok", "wait 5");
        }

        /// <summary>Waits the seconds, then wins level_1: the wood, the bridge, the dialog and the chest.</summary>
        private string WinAfter(int seconds)
        {
            // The tree's wood pays for the bridge: one tree task brings Wood 3 home and the bridge
            // asks for 3 wood, so the steps only work in this order. The dialog that opens after
            // the bridge is closed before the chest is clicked.
            return Play("wait " + seconds, "click Tree", "wait 6", "click Bridge", "wait 5", "click Dialog/Ok", "click Chest", "wait 4");
        }

        [Fact]
        public void HeroesArrive_InTheChosenSlotsAtTheirTimesAndTheLevelRuns()
        {
            StartAs("Robin");
            string chosen = Play("load level_1", "wait 2", "click Dialog/Ok", "click HeroesSelection/Robin");
            // Choosing Robin alone fills one slot and shows the next slot's arrival time, 00:03.
            // No third slot appears yet, and OK stays disabled until a second hero is placed.
            Assert.Contains("Slot2/Time: \"00:03\"", chosen);
            Assert.DoesNotContain("Slot3", chosen);
            Assert.Contains("HeroesSelection/Ok: button \"OK\" (disabled)", chosen);
            // The newline right after "OK" shows the line ends there, so the (disabled) mark is
            // gone once Tuck is dragged into Slot2.
            Assert.Contains("HeroesSelection/Ok: button \"OK\"\n", Play("drag HeroesSelection/Tuck Slot2"));
            string first = Play("click HeroesSelection/Ok", "wait 1");
            // One second after OK only Robin is in the world; Tuck, due at 00:03, has not arrived.
            Assert.Contains("level time 1.2 running, Heroes 1", first);
            Assert.Contains("World/Robin(Clone): state Idle sprite robin at (-5, -2, 0)", first);
            Assert.DoesNotContain("Tuck(Clone)", first);
            // Two seconds later Tuck is running to base, and one second after that both heroes are
            // counted.
            Assert.Contains("World/Tuck(Clone): state RunToBase", Play("wait 2"));
            Assert.Contains("Heroes 2", Play("wait 1"));
        }

        [Fact]
        public void Task_SendsAHeroToWorkAndHomeWithTheWood()
        {
            Heroes();
            // After 0.3 s one hero is on his way, so only one is left at base, and the tree shows
            // its queued task.
            string run = Play("click Tree", "wait 0.3");
            Assert.Contains("Heroes 1", run);
            Assert.Contains("World/Tree: state Tree (task queued)", run);
            Assert.Contains("World/John(Clone): state Run", run);
            string work = Play("wait 1");
            Assert.Contains("World/John(Clone): state Work sprite john at (0.5, -2, 0)", work);
            // A fill ending in "0." matches any fraction below one, so the bar is only checked to
            // be part-way.
            Assert.Contains("WorkBar(Clone)/Fill: image progress_bar fill 0.", work);
            string back = Play("wait 2");
            // The tree is a stump and the wood rides as John's Load, but the counter still reads 0
            // until he is home.
            Assert.Contains("World/Tree: state Stump", back);
            Assert.Contains("Wood 0", back);
            Assert.Contains("John(Clone)/Load: sprite Wood", back);
            string home = Play("wait 2");
            // Back at base the hero is counted again and Wood rises to 3. The upgrade indicator is
            // active here, while it was inactive when the bridge was refused with no wood.
            Assert.Contains("Heroes 2, Wood 3", home);
            Assert.Contains("UpgradeIndicator(Clone): image upgrade_active", home);
        }

        [Fact]
        public void Task_IsRefusedWhenACostIsShortAndTheTooltipSaysWhich()
        {
            Heroes();
            string refused = Play("click Bridge");
            Assert.Contains("World/Bridge: state Broken sprite", refused);
            Assert.Contains("UpgradeIndicator(Clone): image upgrade_inactive", refused);
            // The tooltip lists each short cost as a sprite tag, with the wood amount in red. The
            // doubled backslash makes the expected text hold a literal backslash followed by n,
            // not a line break.
            Assert.Contains("Tooltip/Text: \"Not enough resources <sprite=\"Heroes\" index=0>\\n<sprite=\"Wood\" index=0><color=#C81200>3</color>\"", refused);
            // At this point the chest cannot be reached, so clicking it shows the no-path tooltip.
            Assert.Contains("Tooltip/Text: \"There is no path\"", Play("click Chest"));
        }

        [Fact]
        public void Task_NotYetStartedIsCancelledByASecondClick()
        {
            Heroes();
            // A second click on the same tree before work starts withdraws the task. The tree
            // keeps its sprite, both heroes stay counted and no wood arrives, and John then walks
            // back to his idle spot at (-5, -2, 0).
            string cancelled = Play("click Tree", "click Tree", "wait 2");
            Assert.Contains("World/Tree: state Tree sprite", cancelled);
            Assert.Contains("Heroes 2, Wood 0", cancelled);
            Assert.Contains("World/John(Clone): state Idle sprite john at (-5, -2, 0)", Play("wait 2"));
        }

        [Fact]
        public void Producers_AddFoodAndBerriesOverTime()
        {
            Heroes();
            // the bush has no work: hovering it shows its production's progress, and no error
            Assert.Contains("WorkProgress/Bar: image work_bar fill 0.", WithoutException(() => Play("enter Bush")));
            string produced = Play("exit Bush", "wait 3.5");
            Assert.Contains("Food 1", produced);
            Assert.Contains("World/Berries(Clone): state Ripe sprite berries at (-0.5, 2.5, 0)", produced);
        }

        [Fact]
        public void Producer_UnderASpeedBonusProducesSooner()
        {
            Heroes();
            // After 18 s the field alone has brought food to 4. The comma keeps "Food 4" from
            // matching a longer number such as 40.
            Assert.Contains("Food 4,", Play("wait 18"));
            // one food in 5 s alone, two under Robin's ability
            string quick = Play("click " + RobinsAbility, "wait 5");
            Assert.Contains("Background#2: image robin_ability_active", quick);
            Assert.Contains("Food 6,", quick);
        }

        [Fact]
        public void Ability_CoolsDownIsNotUsableMeanwhileThenActsForItsDuration()
        {
            Heroes();
            // Right after use, Robin's ability is cooling down and its button fill sits below 1.
            string cooling = Play("click " + RobinsAbility);
            Assert.Contains("Background#2: image robin_ability_cooldown", cooling);
            Assert.Contains("Button#2: button icon robin_ability fill 0.", cooling);
            // After 18 s both abilities can be triggered again, and both are active together.
            string active = Play("wait 18", "click " + RobinsAbility, "click " + JohnsAbility);
            Assert.Contains("Background#2: image robin_ability_active", active);
            Assert.Contains("Background#1: image john_ability_active", active);
            // 10.5 s later Robin's ability is cooling down again, so its active time is shorter
            // than that.
            Assert.Contains("Background#2: image robin_ability_cooldown", Play("wait 10.5"));
        }

        [Fact]
        public void GoodDeeds_FillFromTasksAndMakeTheAbilitiesReadyAtTheirMark()
        {
            Heroes();
            // One finished tree task fills the good-deeds bar halfway, lights the first mark and
            // brings Robin's ability button to full fill.
            string half = Play("click Tree", "wait 4");
            Assert.Contains("GoodDeeds/Filling: image good_deeds_bar fill 0.5", half);
            Assert.Contains("Marks/BonusMark(Clone)#1: image ReduceBonusCooldownBonus_on", half);
            Assert.Contains("Button#2: button icon robin_ability fill 1", half);
        }

        [Fact]
        public void DialogPausesTheLevelThenTheTutorialAndTheGoalCountUp()
        {
            StartAs("Robin");
            // During the opening dialog the level clock has not started and the tutorial arrow is
            // absent. The arrow appears only once the dialog is closed.
            string dialog = Play("load level_1", "wait 1.5");
            Assert.Contains("Left/Text: \"Level 1: gather food and wood", dialog);
            Assert.Contains("level time 0 not started", dialog);
            Assert.DoesNotContain("TutorialUI/Arrow", dialog);
            Assert.Contains("TutorialUI/Arrow: image arrow", Play("click Dialog/Ok"));
            Play("click HeroesSelection/Robin", "click HeroesSelection/John", "click HeroesSelection/Ok", "wait 5");
            // The leading space and the closing quote with a newline pin the goal counter to
            // exactly 0/2, and later to 1/2.
            Assert.Contains(" 0/2\"\n", Play("click Tree", "wait 6"));
            string mended = Play("click Bridge", "wait 5");
            Assert.Contains(" 1/2\"\n", mended);
            Assert.Contains("Right/Text: \"", mended);
            Assert.Contains("World/Chest: state Closed sprite", Play("click Chest", "wait 1"));
            // This line checks the snapshot taken after the bridge, while the right-hand dialog
            // was showing, not the later chest snapshot.
            Assert.Contains("level time 16.3 not started", mended);
        }

        [Fact]
        public void Winning_ShowsTheAchievementAndTheWinMenuAndSavesTheResult()
        {
            Heroes();
            // in normal mode the time does not cost stars
            string won = WinAfter(60);
            // The waits add up to 80 s: 60 + 6 + 5 + 4 in WinAfter plus the 5 s Heroes ends with.
            // The clock stops on the win.
            Assert.Contains("level time 80.", won);
            Assert.Contains(" stopped", won);
            Assert.Contains("AchievementPopup/Text: \"Good soul\"", won);
            Assert.Contains("Level/Firework: sprite firework", won);
            // Normal mode gives three stars at 80 s; the same run in easy mode gets two, as
            // checked in Stars_FollowTheStarTimesInEasyMode.
            Assert.Contains("Stars/Star3: image star", won);
            Assert.Contains("Win/Score: \"Your score: 270\"", won);
            Assert.Contains("Win/DeveloperScore: \"Developer score: 3000\"", won);
            // Reading the result from the active profile checks that the win was stored, not only
            // shown.
            LevelResult result = ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult("level_1");
            Assert.True(result.Complete);
            Assert.Equal(3, result.StarsCount);
        }

        [Fact]
        public void Level2_EndsWithItsWinMenuWhenItsChestIsOpened()
        {
            StartAs("Robin");
            // the bridge mended, the chest opened while Ketl sleeps
            string won = Play("load level_2", "wait 1", "click HeroesSelection/Robin", "click HeroesSelection/John", "click HeroesSelection/Ok", "wait 1", "click Bridge", "wait 12", "click Chest", "wait 7");
            Assert.Contains("Win/Score: \"Your score: 390\"", won);
            Assert.Contains("Win/DeveloperScore: \"Developer score: 4200\"", won);
            // The same score reappears in the map's level tooltip, so level_2's result was kept
            // after leaving the win menu.
            Assert.Contains("LevelTooltip/Score: \"Your score: 390\"", Play("click Win/Map", "wait 1", "enter Level2"));
        }

        [Fact]
        public void Stars_FollowTheStarTimesInEasyMode()
        {
            Heroes("Easy");
            // In easy mode the same 80 s run gets two stars, checked both on screen and in the
            // profile.
            string slow = WinAfter(60);
            Assert.Contains("Stars/Star2: image star", slow);
            Assert.DoesNotContain("Stars/Star3: image star", slow);
            Assert.Equal(2, ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult("level_1").StarsCount);
        }

        [Fact]
        public void Score_InTheOneStarTimeIsWhatIsLeftOfIt()
        {
            Heroes("Easy");
            // Waiting 80 s instead of 60 s makes the level time 100 s. As the test's name says,
            // the score is then what is left of the one-star time, asserted as 20 in the star
            // line, the win menu and the map tooltip.
            string won = WinAfter(80);
            Assert.Contains("level time 100.", won);
            Assert.Contains("Stars/Star1Score: \"+ 20\"", won);
            Assert.Contains("Win/Score: \"Your score: 20\"", won);
            Assert.Contains("LevelTooltip/Score: \"Your score: 20\"", Play("click Win/Map", "wait 1", "enter Level1"));
        }

        [Fact]
        public void HiddenObject_FoundOnceIsCountedAndStaysFound()
        {
            Heroes();
            // Finding the object counts 1 of 3 and removes it from the world. Loading level_1
            // again still leaves it out, so the find lasts across loads.
            string found = Play("click HiddenObject");
            Assert.Contains("HiddenObjectFound/Count: \"1/3\"", found);
            Assert.DoesNotContain("World/HiddenObject", found);
            Assert.DoesNotContain("World/HiddenObject", Play("load level_1", "wait 2"));
        }
    }
}
