/*
 * Builds the main menu in code: a root object with the MainMenu component, a greeting, scene
 * music, a set of windows and a row of menu buttons that open them. Components are filled field by
 * field through Set, by field name. Windows are built before the buttons that open them, and some
 * windows before others, because later wiring binds to earlier instances. The three helper
 * builders each return the window that a menu button shows, having already linked it to its
 * confirmation window. Activate(root) runs only once everything is wired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belmera.Common.Audio;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using Level;
using Main;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static RobinHood.Player.Scenes.SceneBuilder;

namespace RobinHood.Player.Scenes
{
    /// <summary>The main menu: greeting, music, the menu buttons and the windows they open.</summary>
    public static class MainMenuScene
    {
        /// <summary>
        /// Each entry yields a clip name by dropping ".wav" (for example "01_Sherwood.wav" gives
        /// "01_Sherwood"); the array length also sets how many track rows are built, and the array
        /// itself is stored as the track names.
        /// </summary>
        private static readonly string[] TrackFiles = { "01_Sherwood.wav", "02_Hail_to_the_King.wav" };

        /// <summary>
        /// The order of the window blocks matters: difficulty comes before the new-player window,
        /// which stores it, and the new-player window comes before the player list, whose Add
        /// button calls its Show.
        /// </summary>
        public static void Build()
        {
            GameObject root = Root("MainMenu");
            var menu = root.AddComponent<MainMenu>();
            Set(menu, "_version", Text("Version", root));

            GameObject greeting = Child("PlayerName", root);
            greeting.AddComponent<TMPro.TextMeshProUGUI>();
            Set(greeting.AddComponent<PlayerName>(), "_helloTextKey", "UI_hello");

            // The same clip is later passed to the Soundtracks window as its main track.
            AudioClip mainTrack = Clip("main_theme");
            var music = Child("Music", root).AddComponent<SceneMusic>();
            Set(music, "_musicClip", mainTrack);
            Set(music, "_musicVolume", 1f);
            Set(music, "_musicSwitchType", MusicSwitchType.Fade);

            GameObject windows = Child("Windows", root);

            // Window hands back the new component and, through out, its panel; the panel variable
            // is reused for each following window.
            var difficulty = Window<Difficulty>("Difficulty", windows, out GameObject panel);
            Text("Title", panel, "UI_difficulty_title");
            // With one shared ToggleGroup, turning on Easy turns off Normal and the other way
            // round.
            var modes = panel.AddComponent<ToggleGroup>();
            Set(difficulty, "_easyTogggle", Toggle("Easy", panel, "UI_easy", modes));
            Set(difficulty, "_normalTogggle", Toggle("Normal", panel, "UI_normal", modes));
            Button("Ok", panel, "UI_ok", difficulty.Apply);

            var newPlayer = Window<NewPlayerWindow>("NewPlayer", windows, out panel);
            Text("Title", panel, "UI_new_player");
            // The input's string is discarded; the window reads its own input field when notified.
            Set(newPlayer, "_inputField", Input("Name", panel, _ => newPlayer.OnInputChange()));
            Set(newPlayer, "_okButton", Button("Ok", panel, "UI_ok", newPlayer.CreatePlayer));
            Set(newPlayer, "_cancelButton", Button("Cancel", panel, "UI_cancel", newPlayer.Close));
            // This is why the difficulty window has to exist before this block.
            Set(newPlayer, "_difficultWIndow", difficulty);

            var profiles = Window<Profiles>("Players", windows, out panel);
            var list = panel.AddComponent<ToggleGroup>();
            // The list always has five rows; each is a toggle with no label key in one shared
            // group, plus a Name text child.
            var rows = new GameObject[5];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = Toggle("Player" + (i + 1), panel, null, list).gameObject;
                Text("Name", rows[i]);
            }
            Set(profiles, "_playerStrings", rows);
            Set(profiles, "_toggleGroup", list);
            Set(profiles, "_addPlayer", Button("Add", panel, "UI_add", newPlayer.Show));
            Set(profiles, "_deletePlayer", Button("Delete", panel, "UI_delete", profiles.DeleteSelectedPlayer));
            Button("Ok", panel, "UI_ok", profiles.ChangeSelectedPlayer);
            Button("Cancel", panel, "UI_cancel", profiles.Close);
            // a window brought back from under another (after Add) gets no Show: the list is brought up to date when it shows
            panel.AddComponent<Shown>().Listeners.AddListener(profiles.UpdateUI);

            // These toggles are given no group, so each switches on its own; the bool each passes
            // is dropped and the window's handler is called with no argument.
            var options = Window<Options>("Options", windows, out panel);
            Set(options, "_soundSlider", Slider("Sound", panel, options.OnSoundChange));
            Set(options, "_musicSlider", Slider("Music", panel, options.OnMusicChange));
            Set(options, "_fullscreenToggle", Toggle("Fullscreen", panel, "UI_fullscreen", null, _ => options.OnFullscreenChange()));
            Set(options, "_tutorialToggle", Toggle("Tutorial", panel, "UI_tutorial", null, _ => options.OnTutorialChange()));
            Set(options, "_cursorToggle", Toggle("Cursor", panel, "UI_cursor", null, _ => options.OnCursorChange()));
            Button("Ok", panel, "UI_ok", options.Close);
            Button("Discard", panel, "UI_discard", options.Discard);

            // Each helper returns the window already linked to its confirmation window, ready for
            // the menu buttons below.
            Soundtracks soundtracks = BuildSoundtracks(windows, mainTrack);
            Wallpapers wallpapers = BuildWallpapers(windows);
            Walkthrough walkthrough = BuildWalkthrough(windows);

            // No menu button opens this window.
            var error = Window<ProfileErrorWindow>("ProfileError", windows, out panel);
            Set(error, "_text", Text("Text", panel));
            Set(error, "_textKey", "UI_profile_error");
            Button("Ok", panel, "UI_ok", error.Close);

            GameObject buttons = Child("Menu", root);
            // Play does not go through a window; it asks the SceneSwitcher singleton for the "Map"
            // scene.
            Button("Play", buttons, "UI_play", () => SceneSingleton<SceneSwitcher>.Instance.SwitchScene("Map"));
            Button("Players", buttons, "UI_players", profiles.Show);
            Button("Difficulty", buttons, "UI_difficulty", difficulty.Show);
            Button("Options", buttons, "UI_options", options.Show);
            Button("Soundtracks", buttons, "UI_soundtracks", soundtracks.Show);
            Button("Wallpapers", buttons, "UI_wallpapers", wallpapers.Show);
            Button("Walkthrough", buttons, "UI_walkthrough", walkthrough.Show);
            Button("Quit", buttons, "UI_quit", menu.Quit);

            // Called last, after every field and listener is set.
            Activate(root);
        }

        /// <summary>
        /// Builds one row per entry in TrackFiles, each with a play/pause button and a save button,
        /// then the window that confirms a save.
        /// </summary>
        private static Soundtracks BuildSoundtracks(GameObject windows, AudioClip mainTrack)
        {
            var soundtracks = Window<Soundtracks>("Soundtracks", windows, out GameObject panel);
            Sprite play = Sprite("play");
            Sprite pause = Sprite("pause");
            var playPause = new Button[TrackFiles.Length];
            for (int i = 0; i < TrackFiles.Length; i++)
            {
                // The loop variable is copied because the lambdas would otherwise share i; with
                // two tracks, both buttons would then be called with 2, past the last index.
                int track = i;
                GameObject row = Child("Track" + (i + 1), panel);
                Text("Title", row, "UI_track_" + (i + 1));
                // Every play/pause button starts with the play sprite; the buttons are kept in an
                // array so the window can swap their sprite.
                playPause[i] = Button("Play", row, null, () => soundtracks.PlayPause(track), play);
                Button("Save", row, "UI_save", () => soundtracks.SaveTrack(track));
            }
            Button("Close", panel, "UI_close", soundtracks.Close);

            // ButtonState is a non-public nested type, so it is looked up by reflection, and Value
            // builds an instance with only NormalSprite set.
            Type buttonState = typeof(Soundtracks).GetNestedType("ButtonState", BindingFlags.NonPublic);
            Set(soundtracks, "_mainTrack", mainTrack);
            Set(soundtracks, "_tracks", TrackFiles.Select(file => Clip(file.Replace(".wav", ""))).ToArray());
            Set(soundtracks, "_trackNames", TrackFiles);
            Set(soundtracks, "_playPauseButtons", playPause);
            Set(soundtracks, "_playsSpriteState", Value(buttonState, ("NormalSprite", play)));
            Set(soundtracks, "_pauseSpriteState", Value(buttonState, ("NormalSprite", pause)));

            // The confirmation window and the soundtracks window each hold a reference to the
            // other.
            var confirmation = Window<SoundtrackConfirmation>("SoundtrackConfirmation", windows, out panel);
            Set(confirmation, "_soundtracks", soundtracks);
            Set(confirmation, "_text", Text("Text", panel));
            Set(confirmation, "_localeKey", "UI_soundtrack_save");
            Button("Ok", panel, "UI_ok", confirmation.Ok);
            Button("Cancel", panel, "UI_cancel", confirmation.Close);
            Set(soundtracks, "_confirmationWindow", confirmation);
            return soundtracks;
        }

        /// <summary>
        /// Previous and Next scroll by -1 and +1; saving goes through a confirmation window that is
        /// linked both ways, as for soundtracks.
        /// </summary>
        private static Wallpapers BuildWallpapers(GameObject windows)
        {
            var wallpapers = Window<Wallpapers>("Wallpapers", windows, out GameObject panel);
            Set(wallpapers, "_image", Image("Wallpaper", panel));
            Button("Previous", panel, "UI_previous", () => wallpapers.Scroll(-1));
            Button("Next", panel, "UI_next", () => wallpapers.Scroll(1));
            Button("Save", panel, "UI_save", wallpapers.SaveWallpaper);
            Button("Close", panel, "UI_close", wallpapers.Close);

            var confirmation = Window<WallpaperConfirmation>("WallpaperConfirmation", windows, out panel);
            Set(confirmation, "_wallpapers", wallpapers);
            Set(confirmation, "_text", Text("Text", panel));
            Set(confirmation, "_localeKey", "UI_wallpaper_save");
            Button("Ok", panel, "UI_ok", confirmation.Ok);
            Button("Cancel", panel, "UI_cancel", confirmation.Close);
            Set(wallpapers, "_confirmationWindow", confirmation);
            return wallpapers;
        }

        /// <summary>
        /// allowSwitchOff lets the level group have no toggle selected at all.
        /// </summary>
        private static Walkthrough BuildWalkthrough(GameObject windows)
        {
            var walkthrough = Window<Walkthrough>("Walkthrough", windows, out GameObject panel);
            var levels = panel.AddComponent<ToggleGroup>();
            levels.allowSwitchOff = true;

            // a guide per level, selectable once its level is complete
            var guides = new WalkthroughLevel[2];
            // For i = 0 the config is named "level_1", with level number "1" and 1 passed as the
            // hobs count; the name also serves as the level that unlocks this guide.
            for (int i = 0; i < guides.Length; i++)
            {
                var level = ScriptableObject.CreateInstance<CountryHeroesLevelConfig>();
                level.name = "level_" + (i + 1);
                Set(level, "_levelPrefixKey", "UI_level");
                Set(level, "_levelNum", (i + 1).ToString());
                Set(level, "_numForHobs", i + 1);
                level.LevelType = LevelTypes.level;

                // Any change to a level toggle makes the window show the selected level again.
                Toggle toggle = Toggle("Level" + (i + 1), panel, null, levels, _ => walkthrough.ShowSelectedLevel());
                Text("Label", toggle.gameObject);
                guides[i] = toggle.gameObject.AddComponent<WalkthroughLevel>();
                Set(guides[i], "_levelConfig", level);
                Set(guides[i], "_activateAfterLevel", level.name);
                // Each guide gets the same three heroes.
                guides[i].Heroes = new List<Heroes> { Heroes.Robin, Heroes.John, Heroes.Tuck };
            }

            Set(walkthrough, "_walkthroughLevels", guides);
            Set(walkthrough, "_levelImage", Image("Guide", panel));
            Set(walkthrough, "_levelDescription", Text("Description", panel));
            GameObject heroes = Child("Heroes", panel);
            // Three hero icons, Hero1 to Hero3, are created inactive under one Heroes parent.
            Set(walkthrough, "heroesIcons", Enumerable.Range(1, 3).Select(i => Image("Hero" + i, heroes, active: false)).ToArray());
            // One head sprite per Heroes name, loaded by that name and ordered by the enum's
            // values.
            Set(walkthrough, "heroesHeads", Enum.GetNames(typeof(Heroes)).Select(Sprite).ToArray());
            Button("Close", panel, "UI_close", walkthrough.Close);
            return walkthrough;
        }
    }

    /// <summary>A scene's event for an object that becomes active.</summary>
    public class Shown : MonoBehaviour
    {
        /// <summary>
        /// Created at construction, so listeners can be added right after AddComponent.
        /// </summary>
        public UnityEvent Listeners = new UnityEvent();

        /// <summary>
        /// OnEnable runs at every activation, so listeners fire each time the object is shown, not
        /// only the first time.
        /// </summary>
        private void OnEnable() => Listeners.Invoke();
    }
}
