/*
 * Starts the game from scratch and checks the boot sequence, the single-instance lock, player
 * profiles, difficulty, options, texts by language and the extra menu windows. Most tests begin
 * with Start or StartAs, feed text commands to Play and assert on substrings of the returned text.
 * Restart and Player.Quit are used where a value must survive a new start. Several tests prepare
 * or inspect files under Profiles, Documents or a copied StreamingAssets folder before or after
 * starting. The one global they change, the current culture, is put back in a finally block.
 */
using System.Globalization;
using System.IO;
using Belmera.Common.Profiles;
using Profile;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The start and the main menu, and the rules they rest on.</summary>
    public class MainMenuTests : PlayerTest
    {
        [Fact]
        public void StartUp_LocksTitlesShowsEachSplashThenTheMenuWithItsMusic()
        {
            Start();
            // Start takes the single-instance lock, so the lock file exists in Profiles right
            // away.
            Assert.True(File.Exists(Path.Combine(Profiles, "unique.tmp")));
            string first = Play("wait 1");
            // The first second opens the window at 1920x1080 full screen with the game's cursor
            // and shows the first splash image.
            Assert.Contains("window \"Robin Hood: Hail to the King\" 1920x1080 full screen, cursor cursor_normal", first);
            Assert.Contains("Splash/Logo: image 1x1", first);
            // A click ends the current splash early and shows the next one.
            Assert.Contains("Splash/Logo: image 2x1", Play("click Splash", "wait 0.5"));
            // the next splash keeps its own 2 s after a click
            Assert.Contains("Splash/Logo: image 2x1", Play("wait 1.5"));
            // Four more seconds pass the last splash and load the main menu with its theme.
            string menu = Play("wait 4");
            Assert.Contains("scene MainMenu", menu);
            Assert.Contains("AudioManager: playing main_theme", menu);
        }

        [Fact]
        public void Splashes_KeepTheirDurationsWhereTheDecimalSeparatorIsAComma()
        {
            string assets = CopyOfStreamingAssets();
            // Each config line holds an image, a duration and a flag, split by semicolons. The
            // durations are written with a dot, while the culture set below uses a comma.
            File.WriteAllText(Path.Combine(assets, "Splash", "config.csv"), "publisher.png;1.5;false\ndeveloper.png;1.5;true\n");
            CultureInfo culture = CultureInfo.CurrentCulture;
            // A German culture makes the comma the decimal separator, which is the case this test
            // guards.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Start(streamingAssets: assets);
                // At 3 s the second splash is showing, so the first kept its 1.5 s rather than a
                // misread length.
                Assert.Contains("Splash/Logo: image 2x1", Play("wait 3"));
                // By 6 s both 1.5 s splashes are over and the menu is loaded.
                Assert.Contains("scene MainMenu", Play("wait 3"));
            }
            finally
            {
                // Putting the culture back keeps the change from leaking into later tests on this
                // thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SecondInstance_QuitsWhileTheLockIsHeld()
        {
            Directory.CreateDirectory(Profiles);
            // FileShare.None makes the held handle exclude any other opener, so the game finds the
            // lock taken while it starts.
            using (File.Open(Path.Combine(Profiles, "unique.tmp"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                Start();
            }
            // The game then asks to quit and stays in the Boot scene.
            Assert.True(Player.Quitting);
            Assert.Contains("scene Boot", Player.Show());
        }

        [Fact]
        public void NewUser_IsAskedANameThenGreetedAndOfferedTheDifficulty()
        {
            Start();
            // Nine seconds pass the splashes. A first start with no players asks for a name,
            // prefilled with "Player", and cannot be cancelled.
            string asked = Play("wait 9");
            Assert.Contains("NewPlayer/Name: input \"Player\"", asked);
            Assert.Contains("NewPlayer/Cancel: button \"Cancel\" (disabled)", asked);
            // A type command with no text leaves the name empty, and OK is disabled.
            Assert.Contains("NewPlayer/Ok: button \"OK\" (disabled)", Play("type NewPlayer/Name"));
            string greeted = Play("type NewPlayer/Name Robin", "click NewPlayer/Ok");
            Assert.Contains("PlayerName: \"Hello, Robin!\"", greeted);
            // After OK the player is greeted by name, and the difficulty window opens with Normal
            // already on.
            Assert.Contains("Difficulty/Normal: toggle on", greeted);
            // the named player is on disk at once: a crash now loses nothing
            Assert.True(File.Exists(Path.Combine(Profiles, "Robin.profile")));
        }

        [Fact]
        public void Players_ComeBackOnTheNextStart()
        {
            StartAs("Robin");
            // Restart begins a new session on the same disk, so only what was saved can bring
            // Robin back.
            Restart();
            string menu = Play("wait 9");
            Assert.Contains("\"Hello, Robin!\"", menu);
            Assert.DoesNotContain("NewPlayer/Name", menu);
            Assert.True(File.Exists(Path.Combine(Profiles, "Robin.profile")));
        }

        [Fact]
        public void PlayersWindow_RefusesANameInAnotherCaseSwitchesAndKeepsTheLastPlayer()
        {
            StartAs("Robin");
            // With only one player, Delete is disabled.
            Assert.Contains("Players/Delete: button \"Delete\" (disabled)", Play("click Menu/Players"));
            // "rOBIN" differs from the existing Robin only in case, and OK stays disabled for it.
            Assert.Contains("NewPlayer/Ok: button \"OK\" (disabled)", Play("click Players/Add", "type NewPlayer/Name rOBIN"));
            string two = Play("type NewPlayer/Name Marian", "click NewPlayer/Ok", "click Difficulty/Ok");
            // The newly added player becomes the selected second entry, and with two players
            // Delete is enabled. The newline shows that no (disabled) follows.
            Assert.Contains("Players/Player2: toggle on \"Marian\"", two);
            Assert.Contains("Players/Delete: button \"Delete\"\n", two);
            // Selecting Player1 and confirming switches the active player back to Robin.
            Assert.Contains("\"Hello, Robin!\"", Play("click Players/Player1", "click Players/Ok"));
            // Deleting Marian leaves Robin selected as the only player, and Delete is disabled
            // again.
            string one = Play("click Menu/Players", "click Players/Player2", "click Players/Delete");
            Assert.Contains("Players/Player1: toggle on \"Robin\"", one);
            Assert.DoesNotContain("Marian", one);
            Assert.Contains("Players/Delete: button \"Delete\" (disabled)", one);
        }

        [Fact]
        public void DamagedPlayerFile_IsReportedWithThePlayersName()
        {
            StartAs("Robin");
            // The game is quit before the file is overwritten, so the next Start reads the damaged
            // content.
            Player.Quit();
            File.WriteAllText(Path.Combine(Profiles, "Robin.profile"), "not a profile");
            Start();
            Assert.Contains("ProfileError/Text: \"The profile of Robin is damaged and could not be loaded.\"", Play("wait 9"));
        }

        [Fact]
        public void Difficulty_TogglesShowAndSaveTheGameMode()
        {
            StartAs("Robin");
            // The Easy choice is saved and survives Restart, and the toggles then show Easy on and
            // Normal off.
            Play("click Menu/Difficulty", "click Difficulty/Easy", "click Difficulty/Ok");
            Restart();
            string shown = Play("wait 9", "click Menu/Difficulty");
            Assert.Contains("Difficulty/Easy: toggle on", shown);
            Assert.Contains("Difficulty/Normal: toggle off", shown);
        }

        [Fact]
        public void Options_ApplyAndSaveAndDiscardRestoresWhatWasThere()
        {
            StartAs("Robin");
            string set = Play("click Menu/Options", "set Options/Music 0.4", "set Options/Fullscreen off", "set Options/Cursor off", "click Options/Ok", "wait 1");
            Assert.Contains("AudioManager: playing main_theme volume 0.4", set);
            // The window is centred on the screen: (1920 - 1564) / 2 = 178 and (1080 - 880) / 2 =
            // 100.
            Assert.Contains("1564x880 windowed at (178, 100), cursor system", set);
            Restart();
            string kept = Play("wait 9", "click Menu/Options");
            // After Restart the saved music volume and cursor setting are shown.
            Assert.Contains("Options/Music: slider 0.4", kept);
            Assert.Contains("Options/Cursor: toggle off", kept);
            // Discard throws away the unsaved changes: sound returns to 1 and the cursor to its
            // saved off.
            string discarded = Play("set Options/Sound 0.2", "set Options/Cursor on", "click Options/Discard", "click Menu/Options");
            Assert.Contains("Options/Sound: slider 1", discarded);
            Assert.Contains("Options/Cursor: toggle off", discarded);
        }

        [Fact]
        public void Texts_ComeFromTheSystemLanguageAndAnUnknownKeyShowsItself()
        {
            string assets = CopyOfStreamingAssets();
            Directory.CreateDirectory(Path.Combine(assets, "Localization", "German"));
            // The German table holds only UI_play, so every other text has no entry there.
            File.WriteAllText(Path.Combine(assets, "Localization", "German", "locale.csv"), "UI_play;Spielen\n");
            Start(SystemLanguage.German, assets);
            string german = Play("wait 9");
            Assert.Contains("Menu/Play: button \"Spielen\"", german);
            // A key with no entry is shown as the key itself.
            Assert.Contains("Menu/Options: button \"UI_options\"", german);
            // without its locale.csv the language's folder gives the keys, and the game starts without an error
            Player.Quit();
            // Only the file is removed; the German folder stays, and its texts then show as their
            // keys.
            File.Delete(Path.Combine(assets, "Localization", "German", "locale.csv"));
            Assert.Contains("Menu/Play: button \"UI_play\"", WithoutException(() =>
            {
                Start(SystemLanguage.German, assets);
                return Play("wait 9");
            }));
        }

        [Fact]
        public void MissingLanguage_FallsBackToEnglish()
        {
            // No French texts are provided, so the English ones are used.
            Start(SystemLanguage.French);
            Assert.Contains("Menu/Options: button \"Options\"", Play("wait 9"));
        }

        [Fact]
        public void Soundtracks_PlayPauseSwitchMusicAndIconsAndSaveCopiesTheTrack()
        {
            StartAs("Robin");
            // Playing a track switches the music to it and turns its button into a pause icon.
            string playing = Play("click Menu/Soundtracks", "click Track1/Play", "wait 2");
            Assert.Contains("AudioManager: playing 01_Sherwood", playing);
            Assert.Contains("Track1/Play: button icon pause", playing);
            // Closing the window brings back the menu theme.
            string closed = Play("click Soundtracks/Close", "wait 2");
            Assert.Contains("AudioManager: playing main_theme", closed);
            // Save first asks for confirmation, naming the Documents folder, and the wav is
            // written there after OK.
            string asked = Play("click Menu/Soundtracks", "click Track2/Save");
            Assert.Contains("The track will be saved to " + Documents, asked);
            Play("click SoundtrackConfirmation/Ok");
            Assert.True(File.Exists(Path.Combine(Documents, "02_Hail_to_the_King.wav")));
        }

        [Fact]
        public void Wallpapers_WrapRoundAndSaveCopiesTheShownOne()
        {
            StartAs("Robin");
            // The first wallpaper shows when the window opens. Previous wraps to 2x1 and Next
            // wraps back to 1x1.
            Assert.Contains("Wallpapers/Wallpaper: image 1x1", Play("click Menu/Wallpapers"));
            Assert.Contains("Wallpapers/Wallpaper: image 2x1", Play("click Wallpapers/Previous"));
            Assert.Contains("Wallpapers/Wallpaper: image 1x1", Play("click Wallpapers/Next"));
            // Save copies the wallpaper on screen, the first one, as Wallpaper_1.jpg once
            // confirmed.
            Assert.Contains("The wallpaper will be saved to " + Documents, Play("click Wallpapers/Save"));
            Play("click WallpaperConfirmation/Ok");
            Assert.True(File.Exists(Path.Combine(Documents, "Wallpaper_1.jpg")));
        }

        [Fact]
        public void Walkthrough_OpensOnceItsLevelIsComplete()
        {
            StartAs("Robin");
            // Level 1's guide is locked while the level is incomplete.
            Assert.Contains("Walkthrough/Level1: toggle off \"Level 1\" (disabled)", Play("click Menu/Walkthrough"));
            Play("click Walkthrough/Close");
            // The result is marked complete directly on the active profile, without playing the
            // level.
            ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult("level_1").Complete = true;
            string guide = Play("click Menu/Walkthrough");
            Assert.Contains("Walkthrough/Level1: toggle on \"Level 1\"\n", guide);
            Assert.Contains("Walkthrough/Guide: image 1x1", guide);
            Assert.Contains("Walkthrough/Description: \"Level 1: gather food and wood", guide);
            Assert.Contains("Heroes/Hero3: image Tuck", guide);
            // the last guide viewed is the one shown next time
            ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult("level_2").Complete = true;
            // Level2 is picked and the window closed, so reopening it shows Level2 rather than
            // Level1.
            Play("click Walkthrough/Close", "click Menu/Walkthrough", "click Walkthrough/Level2", "click Walkthrough/Close");
            string last = Play("click Menu/Walkthrough");
            Assert.Contains("Walkthrough/Level2: toggle on \"Level 2\"\n", last);
            Assert.Contains("Walkthrough/Description: \"Level 2: mend the bridge", last);
        }
    }
}
