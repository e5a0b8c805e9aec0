// Stand-in for Unity (UnityEngine): Time, Input, Screen, Application, Debug, Cursor, scenes and the host entry point UnityHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Follows the host's stepped unscaled clock, so it only advances when frames are stepped,
        /// unlike Unity, where it reads the real time elapsed since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> NextDown = new HashSet<KeyCode>(), NextUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Up.Contains(key);

        internal static void BeginFrame()
        {
            Down.Clear(); Up.Clear();
            Down.UnionWith(NextDown); Up.UnionWith(NextUp);
            NextDown.Clear(); NextUp.Clear();
        }
        internal static void Clear() { Down.Clear(); Up.Clear(); NextDown.Clear(); NextUp.Clear(); mousePosition = Vector3.zero; }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        /// <summary>
        /// Always 1920×1080 in this stub, whatever SetResolution set, unlike Unity, which reports
        /// the monitor's current mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        static string _streamingAssets;
        // The host sets it; a built game keeps its data in StreamingAssets beside the program.
        public static string streamingAssetsPath { get => _streamingAssets ??= Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); set => _streamingAssets = value; }
        public static string productName { get; set; } = "Robin Hood: Hail to the King";
        public static string version { get; set; } = "1.0";
        public static bool isEditor { get; set; }
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Fixed to LinuxPlayer in this stub, whatever machine the code runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and leaves the process running, unlike a Unity player, which also
        /// shuts down.
        /// </summary>
        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// The context object is ignored in this stub, and every message goes to standard error
        /// instead of the Unity console.
        /// </summary>
        public static void Log(object message, Object context) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        internal static Texture2D Texture;
        /// <summary>
        /// Only the texture is kept in this stub; the hotspot and cursor mode are ignored.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Texture = texture;
    }

    public static class GUILayout
    {
        internal static List<string> Drawn = new List<string>(), Shown = new List<string>();
        internal static string Pressed;
        // A button drawn in this OnGUI pass; true once when the host clicked its label.
        public static bool Button(string text, params object[] options)
        {
            // The layout options are ignored in this stub, and no button is drawn; only the label
            // is recorded.
            Drawn.Add(text);
            bool pressed = Pressed == text;
            if (pressed) Pressed = null;
            return pressed;
        }
    }

    // The host's side of the stand-in (not Unity API): scenes, load-time methods, frames and input.
    public static class UnityHost
    {
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        internal static bool InFrame;

        public static float FrameTime { get; set; } = 0.02f;
        public static event Action Frame;
        public static Texture2D CursorTexture => Cursor.Texture;
        public static IEnumerable<GameObject> AllObjects => World.Objects.Where(g => !g._destroyed).ToList();
        public static IEnumerable<string> GuiButtons => GUILayout.Shown;
        public static void ClickGui(string label) => GUILayout.Pressed = label;

        public static void Reset()
        {
            World.Reset();
            PointerInput.Reset();
            GUILayout.Shown = new List<string>();
            GUILayout.Pressed = null;
            _scenes.Clear();
            SceneManager.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.Clear();
            Random.Reset();
            InFrame = false;
        }

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;
        internal static Action Builder(string name) => _scenes.TryGetValue(name, out var b) ? b : null;

        public static void RunLoadMethods(params Assembly[] assemblies)
        {
            var methods = assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null).ToList();
            foreach (MethodInfo m in methods)
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = FrameTime;
                Time.unscaledTime += FrameTime;
                Time.deltaTime = FrameTime * Time.timeScale;
                Time.time += Time.deltaTime;
                Input.BeginFrame();
                InFrame = true;
                try { World.Frame(); }
                finally { InFrame = false; }
            }
        }

        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds - 1e-5f;
            while (Time.unscaledTime < end) Step();
        }

        internal static void RaiseFrame() => Frame?.Invoke();

        public static void KeyDown(KeyCode key) => Input.NextDown.Add(key);
        public static void KeyUp(KeyCode key) => Input.NextUp.Add(key);
        public static Vector3 MousePosition { set => Input.mousePosition = value; }

        // OnApplicationFocus(hasFocus) to every active behaviour, as Unity sends it when the window gains or loses focus.
        public static void Focus(bool hasFocus)
        {
            foreach (GameObject go in World.Objects.ToList())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) World.Send(b, "OnApplicationFocus", hasFocus);
        }

        public static void Click(GameObject go) => PointerInput.Click(go);
        public static void Enter(GameObject go) => PointerInput.Enter(go);
        public static void Exit(GameObject go) => PointerInput.Exit(go);
        public static void Drag(GameObject from, GameObject to) => PointerInput.Drag(from, to);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string _name;
        public string name => _name ?? "";
    }

    public static class SceneManager
    {
        static Scene _active;
        static string _pending;

        public static Scene GetActiveScene() => _active;
        /// <summary>
        /// Outside a frame, a registered scene is built at once, before this returns, unlike Unity,
        /// which finishes loading in the next frame; inside a frame, the load waits as pending.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (UnityHost.Builder(sceneName) == null) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been registered."); return; }
            _pending = sceneName;
            if (!UnityHost.InFrame && !_loading) ApplyPending();
        }

        internal static void Clear() { _active = default; _pending = null; _loading = false; }

        static bool _loading;

        internal static void ApplyPending()
        {
            if (_loading) return;
            _loading = true;
            try { while (_pending != null) Load(); }
            finally { _loading = false; }
        }

        static void Load()
        {
            string name = _pending;
            _pending = null;
            foreach (GameObject go in World.Objects.Where(g => g.transform.parent == null && !g._dontDestroy).ToList()) World.DestroyNow(go);
            _active = new Scene { _name = name };
            using (World.Defer()) UnityHost.Builder(name)();
        }
    }
}
