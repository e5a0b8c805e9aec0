/*
 * Builds the whole map scene in code. It starts with a camera tagged for Camera.main, then a root
 * holding the Map component and a scroll view whose content carries the fog, the selection marker
 * and the three level buttons. Achievements, the menu, tooltips, comics and the tutorial follow,
 * and Activate on the root comes last. Components are wired through SceneBuilder helpers, where
 * Set names each target field by a string, so those strings must match the field names. Build also
 * keeps the marker image in a static field that Selected reads later, and until Build has run,
 * Selected gives false.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using Level;
using Map;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static RobinHood.Player.Scenes.SceneBuilder;

namespace RobinHood.Player.Scenes
{
    /// <summary>The map: level buttons with their configs, the marker, fog, tooltips, comics, the map tutorial, achievements, the way to Meta and back.</summary>
    public static class MapScene
    {
        /// <summary>
        /// Build replaces this on each call and Selected reads it; it stays null until the first
        /// Build.
        /// </summary>
        private static Image _marker;

        /// <summary>Whether the map's marker stands on this button (the selected level).</summary>
        public static bool Selected(LevelButton button) => _marker != null && _marker.gameObject.activeInHierarchy && _marker.transform.position == button.transform.position;

        public static void Build()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();

            GameObject root = Root("Map");
            var map = root.AddComponent<Map.Map>();

            GameObject scroll = Child("Scroll", root);
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(2400, 1600);
            var scrollRect = scroll.AddComponent<ScrollRect>();
            GameObject content = Child("Content", scroll);

            var fog = Image("Fog", content, Sprite("fog"));
            var fogCheck = fog.gameObject.AddComponent<FogLevelCheck>();
            Set(fogCheck, "_activeAfterLevel", "level_1");
            Set(fogCheck, "isBlocker", true);

            // The marker is created before the buttons, so as an earlier sibling under Content it
            // is drawn beneath them in Unity UI. Selected counts it as on a button only when the
            // two world positions are equal, within the small tolerance of Unity's Vector3 ==.
            _marker = Image("Selected", content, Sprite("selected"));
            var buttons = new List<LevelButton>
            {
                LevelButton("Level1", content, LevelConfigs.Level1, "level_1", new Vector3(-600, -300)),
                LevelButton("Level2", content, LevelConfigs.Level2, "level_1", new Vector3(0, 100)),
                LevelButton("Bonus1", content, LevelConfigs.Bonus1, "level_1", new Vector3(700, 400))
            };
            // Index 2 is Bonus1, so reordering the list above changes which button gets the star
            // check and the bonus behaviour; the check is set to 5 stars.
            GameObject bonus = buttons[2].gameObject;
            Set(bonus.AddComponent<StarsCheck>(), "_starsToActivate", 5);
            bonus.AddComponent<BonusMapButton>();
            // Map receives the buttons in this order: Level1, Level2, Bonus1.
            Set(map, "_levelButtons", buttons);
            Set(map, "_selectedLevelImage", _marker);
            Set(map, "_scrollRect", scrollRect);

            GameObject achievements = Child("Achievements", root);
            foreach (Achievements achievement in new[] { Achievements.UI_achiv_chapter1, Achievements.UI_achiv_hob, Achievements.UI_achiv_gooddeeds })
            {
                // Worked example: UI_achiv_hob gives the object name Achievement_hob, starts with
                // the achievement_locked sprite and gets Sprite("UI_achiv_hob_won") as its
                // unlocked sprite, since the enum prints its member name.
                var view = Image(achievement.ToString().Replace("UI_achiv_", "Achievement_"), achievements, Sprite("achievement_locked")).gameObject.AddComponent<AchievementView>();
                Set(view, "achievement", achievement);
                Set(view, "unlockedSprite", Sprite(achievement + "_won"));
            }

            GameObject menu = Child("Menu", root);
            var metaLoader = menu.AddComponent<MetaLoader>();
            Button("Upgrades", menu, "UI_upgrades", metaLoader.LoadMeta);
            // Returns to MainMenu through the SceneSwitcher singleton; EscapeButton goes on the
            // same object as this Back button.
            Button("Back", menu, "UI_back", () => SceneSingleton<SceneSwitcher>.Instance.SwitchScene("MainMenu")).gameObject.AddComponent<EscapeButton>();

            BuildTooltips(root);
            BuildComics(root);
            BuildTutorial(root);
            // Runs only after every child and field above is in place.
            Activate(root);
        }

        private static LevelButton LevelButton(string name, GameObject parent, CountryHeroesLevelConfig config, string activeAfterLevel, Vector3 position)
        {
            // Passes null where the menu buttons pass a text key and a click action; every level
            // button uses the level sprite.
            Button button = Button(name, parent, null, null, Sprite("level"));
            button.transform.localPosition = position;
            GameObject go = button.gameObject;
            var levelButton = go.AddComponent<LevelButton>();
            // The level scene is looked up by the config's name, while the unlock level comes from
            // the activeAfterLevel argument.
            Set(levelButton, "levelScene", Scene(config.name));
            Set(levelButton, "_activeAfterLevel", Scene(activeAfterLevel));
            Set(levelButton, "levelConfig", config);
            // The bound includes 3, so four fields, _stars0Sprite to _stars3Sprite, get the
            // sprites stars0 to stars3.
            for (int stars = 0; stars <= 3; stars++)
            {
                Set(levelButton, "_stars" + stars + "Sprite", Sprite("stars" + stars));
            }
            // Only levels whose config has a HobResource get the Hob icon child.
            if (config.HobResource != null)
            {
                Image("Hob", go).gameObject.AddComponent<HiddenObjectIcon>();
            }
            return levelButton;
        }

        private static void BuildTooltips(GameObject root)
        {
            GameObject levelTooltip = Child("LevelTooltip", root);
            var tooltip = levelTooltip.AddComponent<LevelButtonTooltip>();
            // Each pair maps a LevelButtonTooltip field to the name of a new text child; for
            // example, devScore is filled with the text named DeveloperScore.
            foreach ((string field, string name) in new[] { ("lvlName", "Name"), ("setting", "Setting"), ("score", "Score"), ("devScore", "DeveloperScore"), ("hobs", "Found") })
            {
                Set(tooltip, field, Text(name, levelTooltip));
            }

            var bonusTooltip = Image("Tooltip", root).gameObject.AddComponent<Level.Tooltip>();
            Text("Text", bonusTooltip.gameObject);
            // The sprites are ordered by row count, one to three rows.
            Set(bonusTooltip, "_sprites", new[] { Sprite("tooltip_1_row"), Sprite("tooltip_2_rows"), Sprite("tooltip_3_rows") });

            GameObject achievementTooltip = Child("AchievementTooltip", root);
            Set(achievementTooltip.AddComponent<AchievementTooltip>(), "description", Text("Description", achievementTooltip));
        }

        private static void BuildComics(GameObject root)
        {
            var comics = Window<ComicsWindow>("Comics", root, out GameObject panel);
            Set(comics, "_comicsImage", Image("Frame", panel));
            Set(comics, "_text", Text("Text", panel));
            // There are two comics. The first has an empty showAfterLevel and the frames
            // comic_start_1 and comic_start_2; the second comes after level_1 with a single frame.
            Set(comics, "_comicses", new[] { Comics("", "comic_start_1", "comic_start_2"), Comics("level_1", "comic_level_1_1") });
            Button("Next", panel, "UI_next", comics.NextComicsFrame);
        }

        private static Comics Comics(string showAfterLevel, params string[] frames)
        {
            // Each key serves as both the sprite name and the localization key, so comic_level_1_1
            // becomes a frame with Sprite("comic_level_1_1") and _localizationKey comic_level_1_1.
            ComicsFrame[] comicsFrames = frames.Select(key => (ComicsFrame)Value(typeof(ComicsFrame), ("_sprite", Sprite(key)), ("_localizationKey", key))).ToArray();
            return (Comics)Value(typeof(Comics), ("_comicsFrames", comicsFrames), ("_showAfterLevel", showAfterLevel));
        }

        /// <summary>The map tutorial, after level_1 (its steps point at level_2 and the upgrades) until level_2 is won.</summary>
        private static void BuildTutorial(GameObject root)
        {
            GameObject go = Child("MapTutorial", root);
            go.AddComponent<Image>();
            var tutorial = go.AddComponent<MapTutorial>();
            Image blocker = Image("Blocker", go, Sprite("tutorial_blocker"));
            // The blocker object stays active with only its image disabled, while the arrow object
            // starts inactive; the step events below toggle only the arrow's object.
            blocker.enabled = false;
            Image arrow = Image("Arrow", go, Sprite("arrow"), active: false);
            Set(tutorial, "_blockerImage", blocker);
            Set(tutorial, "_textFields", new List<TextMeshProUGUI> { Text("Text", go) });
            Set(tutorial, "_activeAfterLevel", Scene("level_1"));
            Set(tutorial, "_diactivateAfterLevel", Scene("level_2"));
            var showArrow = new UnityEvent();
            // The captured arrow is shown by step two and hidden again by finalStep.
            showArrow.AddListener(() => arrow.gameObject.SetActive(true));
            var finalStep = new UnityEvent();
            finalStep.AddListener(() => arrow.gameObject.SetActive(false));
            // Step one gets an empty event rather than null, so every step has an event, even one
            // that does nothing.
            Set(tutorial, "tutorialSteps", new List<MapTutorialStep>
            {
                new MapTutorialStep { localizationKey = "map_tutorial_1", unityEvent = new UnityEvent() },
                new MapTutorialStep { localizationKey = "map_tutorial_2", unityEvent = showArrow }
            });
            Set(tutorial, "finalStep", finalStep);
        }
    }
}
