/*
 * Maps each scene name to the static method that builds it by registering nine builders with
 * UnityHost. level_1 and level_2 are given different builder classes.
 */
using UnityEngine;

namespace RobinHood.Player.Scenes
{
    /// <summary>One builder per scene, as the build settings list the scenes.</summary>
    public static class GameScenes
    {
        public static void Register()
        {
            // These names must match the names scenes are requested by elsewhere, such as Map and
            // Splash, which the boot singletons are given.
            UnityHost.RegisterScene("Boot", BootScene.Build);
            UnityHost.RegisterScene("Splash", SplashScene.Build);
            UnityHost.RegisterScene("MainMenu", MainMenuScene.Build);
            UnityHost.RegisterScene("Examples", ExamplesScene.Build);
            UnityHost.RegisterScene("Map", MapScene.Build);
            UnityHost.RegisterScene("Meta", MetaScene.Build);
            UnityHost.RegisterScene("level_1", LevelScene.Build);
            UnityHost.RegisterScene("level_2", Level2Scene.Build);
            UnityHost.RegisterScene("bonus_1", BonusScene.Build);
        }
    }
}
