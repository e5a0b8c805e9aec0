/*
 * Loads a scene as a coroutine on an application-wide object and announces the steps through the
 * scene's EventManager. The no-argument overload uses the inspector's default scene, and the
 * SceneField overload converts it to a name.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Belmera.Common.SceneManagement
{
    /// <summary>Loads scenes and announces it: Start, Progress, then FadeIn once the new scene is there.</summary>
    public class SceneSwitcher : ApplicationSingleton<SceneSwitcher>
    {
        #region [ Inspector properties ]
        [SerializeField]
        private SceneField _defaultScene;
        #endregion

        /// <summary>Switches to the default scene (the map).</summary>
        public void SwitchScene()
        {
            SwitchScene(_defaultScene);
        }

        public void SwitchScene(SceneField scene)
        {
            SwitchScene((string)scene);
        }

        public void SwitchScene(string sceneName)
        {
            StartCoroutine(Switch(sceneName));
        }

        private IEnumerator Switch(string sceneName)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.Start, this));
            // Waits one frame after Start so its listeners run before the blocking LoadScene call.
            yield return null;
            SceneManager.LoadScene(sceneName);
            // A scene loaded this way is in place only from the next frame. Because of this wait,
            // SceneSingleton resolves the EventManager of the new scene for the last two events.
            // Progress is sent once, at 1, with no intermediate values.
            yield return null;
            SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.Progress, this, 1f));
            SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.FadeIn, this));
        }
    }
}
