using UnityEngine;
using UnityEngine.UI;
using static RobinHood.Player.Scenes.SceneBuilder;

namespace RobinHood.Player.Scenes
{
    /// <summary>The splashes of Splash/config.csv on a full-screen button: a click skips to the next.</summary>
    public static class SplashScene
    {
        public static void Build()
        {
            GameObject root = Root("Splash");
            var splash = root.AddComponent<SplashManager>();
            Set(splash, "_logo", Image("Logo", root));
            Set(splash, "sceneLoaderNextSplash", Scene("MainMenu"));
            root.AddComponent<Image>();
            root.AddComponent<Button>().onClick.AddListener(splash.ClickSplash);
            Activate(root);
        }
    }
}
