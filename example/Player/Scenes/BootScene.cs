/*
 * Builds the boot scene from four root objects. A scene switcher defaults to Map, and a preloader
 * gets a filled progress bar and a loading text. A cursor manager gets normal and active cursor
 * textures, and a screen-size manager is pointed at Splash. Serialized fields are set by name
 * through SceneBuilder.Set. The four roots are activated together in the last step, after every
 * field is wired.
 */
using Belmera.Common.SceneManagement;
using GameCursor;
using UnityEngine;
using UnityEngine.UI;
using static RobinHood.Player.Scenes.SceneBuilder;

namespace RobinHood.Player.Scenes
{
    /// <summary>The first scene: the application singletons that live through every scene.</summary>
    public static class BootScene
    {
        public static void Build()
        {
            GameObject switcher = Root("SceneSwitcher");
            Set(switcher.AddComponent<SceneSwitcher>(), "_defaultScene", Scene("Map"));

            GameObject preloader = Root("Preloader");
            var loading = preloader.AddComponent<Preloader>();
            Image bar = Image("Bar", preloader, Sprite("preloader_bar"));
            bar.type = UnityEngine.UI.Image.Type.Filled;
            // With the Filled image type, a fillAmount of 0 draws nothing, so the bar starts
            // empty.
            bar.fillAmount = 0f;
            Set(loading, "_progress", bar);
            // The preloader's _text field takes the text's GameObject, not the text component
            // itself.
            Set(loading, "_text", Text("Text", preloader, "UI_loading").gameObject);

            GameObject cursor = Root("CursorManager");
            var cursors = cursor.AddComponent<CursorManager>();
            Set(cursors, "_normalCursor", Texture("cursor_normal"));
            Set(cursors, "_activeCursor", Texture("cursor_active"));

            GameObject screen = Root("ScreensizeManager");
            Set(screen.AddComponent<ScreensizeManager>(), "sceneLoaderOne", Scene("Splash"));

            Activate(switcher, preloader, cursor, screen);
        }
    }
}
