/*
 * Drives the game headless through UnityHost. Start resets the host and statics, points
 * Application's paths, name and language at this run, runs load methods, then loads and steps the
 * Boot scene. Run feeds input lines to Execute, which turns a verb into a click, key, drag, value
 * change, scene load or wait on an object found by path, then steps FramesPerCommand frames after
 * most verbs. Show renders the scene as text, naming each object the way Find accepts it back.
 * Quitting is set by the game's Application.quitting or by Quit, and from then on no more frames
 * are stepped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Belmera.Common;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Profile;
using RobinHood.Player.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RobinHood.Player
{
    /// <summary>Unity's part for this game: starts it, steps its frames, turns typed commands into input, shows what is on screen.</summary>
    public class Player
    {
        /// <summary>
        /// Given to Application.productName at start.
        /// </summary>
        public const string ProductName = "Robin Hood Hail to the King";
        /// <summary>
        /// Given to Application.version at start.
        /// </summary>
        public const string Version = "1.0.0";

        /// <summary>The game's StreamingAssets folder (found from the repo by default).</summary>
        public string StreamingAssets { get; set; } = FindStreamingAssets();

        /// <summary>The home folder for profiles and saved documents; null keeps the user's own.</summary>
        public string Home { get; set; }

        /// <summary>
        /// Read from LC_ALL or LANG when the player is constructed; set it before Start to
        /// override.
        /// </summary>
        public SystemLanguage Language { get; set; } = LanguageFromEnvironment();

        /// <summary>Run as Unity's play-mode tests do, in the editor (a built game's Preloader ends the process when it is destroyed).</summary>
        public bool InEditor { get; set; }

        /// <summary>Frames stepped after each command (0.02 s each).</summary>
        public int FramesPerCommand { get; set; } = 10;

        /// <summary>
        /// True once the game quits or Quit is called; Run and Step both stop on it.
        /// </summary>
        public bool Quitting { get; private set; }

        /// <summary>
        /// Set when the game raised Application.quitting itself, so Quit does not call
        /// Application.Quit again.
        /// </summary>
        private bool _quitByGame;

        /// <summary>
        /// Makes Quit run only once per Start.
        /// </summary>
        private bool _ended;

        public void Start()
        {
            Application.isEditor = InEditor;
            UnityHost.Reset();
            Quitting = _quitByGame = _ended = false;
            // A custom home replaces HOME and clears XDG_CONFIG_HOME, so on Unix the .NET special
            // folders such as ApplicationData resolve beneath it.
            if (Home != null)
            {
                Environment.SetEnvironmentVariable("HOME", Home);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            }
            // A desktop has these folders; GetFolderPath gives "" for a missing one.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            // Cleared before any of the game's code runs.
            FreshStatics();

            Application.isEditor = InEditor;
            Application.streamingAssetsPath = StreamingAssets;
            Application.productName = ProductName;
            Application.version = Version;
            Application.systemLanguage = Language;
            // Lets the game's own quit stop the loop; the handler is removed again in Quit.
            Application.quitting += OnQuitting;

            // Runs UnityHost's load-time methods for the assembly that holds ProfileManager,
            // before any scene is loaded.
            UnityHost.RunLoadMethods(typeof(ProfileManager).Assembly);
            GameScenes.Register();
            SceneManager.LoadScene("Boot");
            // Steps the Boot scene so it is running before the first command.
            Step(FramesPerCommand);
        }

        /// <summary>Ends the game as Unity does: every object is destroyed (the profile is saved then).</summary>
        public void Quit()
        {
            // Second and later calls do nothing until the next Start.
            if (_ended)
            {
                return;
            }
            _ended = Quitting = true;
            if (!_quitByGame)
            {
                // Called only when the quit comes from here; a game that quit itself has already
                // raised the event.
                Application.Quit();
            }
            Application.quitting -= OnQuitting;
            UnityHost.Reset();
        }

        public void Run(TextReader input, TextWriter output, bool echo = false)
        {
            Start();
            string line;
            // Stops at the end of input, or once the game or a quit command has set Quitting.
            while (!Quitting && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped as comments.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    output.WriteLine("> " + line);
                }
                string result = Execute(line);
                if (result.Length > 0)
                {
                    output.Write(result);
                }
            }
            output.Flush();
            // Does nothing if a quit command already ended the run.
            Quit();
        }

        /// <summary>Runs one typed command and steps a few frames; returns what it prints.</summary>
        public string Execute(string command)
        {
            // Splits at the first space only. For example, 'set Volume 0.5' gives verb set and
            // rest 'Volume 0.5', which that case splits again.
            string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            // Verbs are case-insensitive, and object names are matched case-insensitively by Fits.
            string verb = words[0].ToLowerInvariant();
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (verb)
                {
                    // show, quit, wait and unknown verbs return directly, so they skip the
                    // FramesPerCommand step at the end.
                    case "show":
                        return Show();
                    case "quit":
                        Quit();
                        return "";
                    case "wait":
                        // Seconds become frames, rounded up. The 0.001 keeps an exact multiple
                        // from gaining a frame through float error, so wait 1 at 0.02 s a frame is
                        // 50 frames. A missing number throws FormatException, which is reported as
                        // an error.
                        Step((int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / UnityHost.FrameTime - 0.001f));
                        return "";
                    case "click":
                        // GUI button labels are tried first, so a label wins over an object of the
                        // same name.
                        if (UnityHost.GuiButtons.Contains(rest))
                        {
                            UnityHost.ClickGui(rest);
                            break;
                        }
                        UnityHost.Click(Find(rest));
                        break;
                    case "doubleclick":
                    {
                        // two clicks 0.1 s apart, as a person double-clicks
                        GameObject target = Find(rest);
                        UnityHost.Click(target);
                        Step(5);
                        UnityHost.Click(target);
                        break;
                    }
                    case "enter":
                        UnityHost.Enter(Find(rest));
                        break;
                    case "exit":
                        UnityHost.Exit(Find(rest));
                        break;
                    case "drag":
                    {
                        string[] names = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        // An empty rest throws IndexOutOfRangeException, which is reported as an
                        // error. Without a second name, the drag gets a null target.
                        UnityHost.Drag(Find(names[0]), names.Length > 1 ? Find(names[1]) : null);
                        break;
                    }
                    case "key":
                    {
                        // Key names are parsed case-insensitively, and the key is held down for
                        // exactly one frame.
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                        UnityHost.KeyDown(key);
                        UnityHost.Step();
                        UnityHost.KeyUp(key);
                        break;
                    }
                    case "type":
                    case "set":
                    {
                        // The value is everything after the name, so text containing spaces stays
                        // whole.
                        string[] nameValue = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                        SetValue(Find(nameValue[0]), nameValue.Length > 1 ? nameValue[1] : "");
                        break;
                    }
                    case "load":
                        SceneManager.LoadScene(rest);
                        break;
                    default:
                        return "unknown command: " + verb + " (click, doubleclick, enter, exit, drag, key, type, set, wait, show, load, quit)\n";
                }
                // Actions then get FramesPerCommand frames to take effect.
                Step(FramesPerCommand);
                return "";
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException)
            {
                // Bad input, such as an unknown key, an unparsable number, a missing argument or
                // no such object, is reported by its message only. Other exceptions also carry
                // their type name and go to the log.
                return "error: " + e.Message + "\n";
            }
            catch (Exception e)
            {
                // As Unity does with a script's exception: log it and go on.
                Debug.LogException(e);
                return "error: " + e.GetType().Name + ": " + e.Message + "\n";
            }
        }

        /// <summary>Steps frames; a game that asked to quit gets no more.</summary>
        public void Step(int frames)
        {
            // Stops early once Quitting is set, even partway through the count.
            for (int i = 0; i < frames && !Quitting; i++)
            {
                UnityHost.Step();
            }
        }

        private void OnQuitting()
        {
            // Raised by the game's quit; it sets both flags so Run stops and Quit skips
            // Application.Quit.
            Quitting = _quitByGame = true;
        }

        #region [ Objects by name ]
        /// <summary>The active object with that name, or whose path ends with it (e.g. Options/Ok); the latest one when several fit, or the Nth as show numbers them (Name#N).</summary>
        public GameObject Find(string name)
        {
            // A '#' at position 0 is part of the name. A suffix that is not a number leaves the
            // whole name to match, so 'A#b' looks for 'A#b'.
            int hash = name.LastIndexOf('#');
            bool numbered = int.TryParse(hash > 0 ? name.Substring(hash + 1) : "", out int number);
            List<GameObject> fitting = UnityHost.AllObjects.Where(go => go != null && go.activeInHierarchy && Fits(go, numbered ? name.Substring(0, hash) : name)).ToList();
            // Numbers count from 1 in the order of UnityHost.AllObjects, so Ok#0 or a number past
            // the end finds nothing. Without a number, the last fitting object is taken.
            GameObject found = numbered ? fitting.ElementAtOrDefault(number - 1) : fitting.LastOrDefault();
            if (found == null)
            {
                throw new KeyNotFoundException("no active object " + name);
            }
            return found;
        }

        private static bool Fits(GameObject go, string name)
        {
            string path = PathOf(go);
            // Only whole segments match: 'Canvas/Options/Ok' fits 'Ok' and 'options/ok' but not
            // 'tions/Ok'.
            return string.Equals(path, name, StringComparison.OrdinalIgnoreCase)
                   || path.EndsWith("/" + name, StringComparison.OrdinalIgnoreCase);
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            // Prepends each parent's name up to the root, joined by '/'.
            for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }

        private static void SetValue(GameObject go, string value)
        {
            var input = go.GetComponent<TMP_InputField>();
            var slider = go.GetComponent<Slider>();
            var toggle = go.GetComponent<Toggle>();
            // An input field wins over a slider, and a slider over a toggle.
            if (input != null)
            {
                input.text = value;
            }
            else if (slider != null)
            {
                // Slider values use a dot as the decimal separator whatever the locale.
                slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (toggle != null)
            {
                // Accepts 'on' and 'off', or true and false in any case; anything else throws
                // FormatException.
                toggle.isOn = value == "on" || (value != "off" && bool.Parse(value));
            }
            else
            {
                throw new ArgumentException(go.name + " takes no value");
            }
        }
        #endregion

        #region [ show ]
        /// <summary>The active scene and every active object that shows something, one a line.</summary>
        public string Show()
        {
            var text = new StringBuilder();
            // Lines come in this order: scene, window, level state and resources, each described
            // object, then each GUI button.
            text.Append("scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
            text.Append("window \"").Append(WindowTitle()).Append("\" ").Append(Screen.width).Append('x').Append(Screen.height)
                .Append(Screen.fullScreen ? " full screen" : " windowed" + WindowPosition())
                .Append(", cursor ").Append(UnityHost.CursorTexture != null ? UnityHost.CursorTexture.name : "system").Append('\n');
            Belmera.Game.Level.Level level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
            if (level != null)
            {
                // Stopped outranks paused, and paused outranks running.
                text.Append("level time ").Append(Number(level.CurrentLevelTime)).Append(level.Stopped ? " stopped" : level.Paused ? " paused" : level.Started ? " running" : " not started");
                foreach (ResourceValue resource in level.OnLevelResources)
                {
                    text.Append(", ").Append(resource.Resource != null ? resource.Resource.name : "?").Append(' ').Append(Number(resource.Count));
                }
                text.Append('\n');
            }
            // Uses the same filter and order as Find, which ShortName's numbering relies on.
            List<GameObject> active = UnityHost.AllObjects.Where(go => go != null && go.activeInHierarchy).ToList();
            foreach (GameObject go in active)
            {
                string what = Describe(go);
                // Objects with nothing to show are left out.
                if (what.Length > 0)
                {
                    text.Append(ShortName(go, active)).Append(':').Append(what).Append('\n');
                }
            }
            foreach (string label in UnityHost.GuiButtons)
            {
                text.Append("GUI: button \"").Append(label).Append("\"\n");
            }
            return text.ToString();
        }

        /// <summary>The object's name with its parent's (a root's alone), more of its path when that is not unique, numbered (#N) among objects of the same path: what to type for it.</summary>
        private static string ShortName(GameObject go, List<GameObject> active)
        {
            string[] path = PathOf(go).Split('/');
            // Twins are the objects that fit this full path, itself included; they all fit any
            // shorter suffix too.
            List<GameObject> twins = active.Where(other => Fits(other, PathOf(go))).ToList();
            // Grows from the last two segments (one for a root) until the suffix fits no more
            // objects than the twins, or the whole path is used. For example, two active
            // Canvas/Panel/Ok and one Menu/Ok print as Panel/Ok#1, Panel/Ok#2 and Menu/Ok.
            for (int length = Math.Min(2, path.Length); ; length++)
            {
                string name = string.Join("/", path.Skip(path.Length - length));
                if (length == path.Length || active.Count(other => Fits(other, name)) == twins.Count)
                {
                    // The number is the position among the twins, which is what Find counts for
                    // this name, so typing the text back finds this object.
                    return twins.Count == 1 ? name : name + "#" + (twins.IndexOf(go) + 1);
                }
            }
        }

        private static string Describe(GameObject go)
        {
            var parts = new StringBuilder();
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var slider = go.GetComponent<Slider>();
            var input = go.GetComponent<TMP_InputField>();
            var image = go.GetComponent<Image>();
            // TextMeshPro text is preferred over legacy Text.
            string label = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;
            Transform parent = go.transform.parent;
            // Text under a button, toggle or input field is left to its parent's line.
            bool isLabel = parent != null && (parent.GetComponent<Button>() != null || parent.GetComponent<Toggle>() != null || parent.GetComponent<TMP_InputField>() != null);

            // Only one kind is described, in this priority: input, then button or toggle, then
            // slider, then plain text and image.
            if (input != null)
            {
                parts.Append(" input \"").Append(OneLine(input.text)).Append('"');
            }
            else if (button != null || toggle != null)
            {
                parts.Append(button != null ? " button" : " toggle " + (toggle.isOn ? "on" : "off"));
                // The first TextMeshPro text on the object or its children, shown only when active
                // and not empty.
                var caption = go.GetComponentInChildren<TMP_Text>();
                if (caption != null && caption.gameObject.activeInHierarchy && !string.IsNullOrEmpty(caption.text))
                {
                    parts.Append(" \"").Append(OneLine(caption.text)).Append('"');
                }
                if (image != null && image.sprite != null)
                {
                    parts.Append(" icon ").Append(NameOf(image.sprite));
                }
                if (image != null && image.type == Image.Type.Filled)
                {
                    parts.Append(" fill ").Append(Number(image.fillAmount));
                }
                // Uses whichever of button or toggle is present.
                if (!(button != null ? button.interactable : toggle.interactable))
                {
                    parts.Append(" (disabled)");
                }
            }
            else if (slider != null)
            {
                parts.Append(" slider ").Append(Number(slider.value));
            }
            else
            {
                if (!isLabel && !string.IsNullOrEmpty(label))
                {
                    parts.Append(" \"").Append(OneLine(label)).Append('"');
                }
                if (image != null && image.enabled && image.sprite != null)
                {
                    parts.Append(" image ").Append(NameOf(image.sprite));
                }
                if (image != null && image.type == Image.Type.Filled)
                {
                    parts.Append(" fill ").Append(Number(image.fillAmount));
                }
            }

            // The extras below are added whatever kind was described above.
            var scroll = go.GetComponent<ScrollRect>();
            if (scroll != null)
            {
                parts.Append(" scroll ").Append(Number(scroll.normalizedPosition.x)).Append(", ").Append(Number(scroll.normalizedPosition.y));
            }
            var levelButton = go.GetComponent<LevelButton>();
            if (levelButton != null && MapScene.Selected(levelButton))
            {
                parts.Append(" selected");
            }
            var levelObject = go.GetComponent<LevelObject>();
            if (levelObject != null)
            {
                // A null state prints as none.
                parts.Append(" state ").Append(levelObject.CurrentStateName ?? "none");
                if (levelObject.TaskInQueue != null)
                {
                    parts.Append(" (task queued)");
                }
            }
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled)
            {
                Transform t = go.transform;
                parts.Append(" sprite ").Append(NameOf(sprite.sprite))
                     .Append(" at ").Append(Vector(t.position))
                     .Append(" rotation ").Append(Vector(t.eulerAngles))
                     .Append(" scale ").Append(Vector(t.localScale));
                // the level's effects: a highlight in the sprite's material, a fading colour
                Material material = sprite.material;
                // The larger of the two material floats is reported, and only when above zero.
                float highlight = material == null ? 0f : Math.Max(material.GetFloat("_hl_value"), material.GetFloat("_Highlight"));
                if (highlight > 0f)
                {
                    parts.Append(" highlight ").Append(Number(highlight));
                }
                if (sprite.color.a < 1f)
                {
                    parts.Append(" alpha ").Append(Number(sprite.color.a));
                }
            }
            var canvas = go.GetComponent<Canvas>();
            // A disabled canvas is marked hidden; its active children are still listed on their
            // own lines.
            if (canvas != null && !canvas.enabled)
            {
                parts.Append(" (hidden)");
            }
            foreach (AudioSource audio in go.GetComponents<AudioSource>())
            {
                // Only clips playing now are listed, one entry per AudioSource.
                if (audio.isPlaying && audio.clip != null)
                {
                    parts.Append(" playing ").Append(audio.clip.name).Append(" volume ").Append(Number(audio.volume));
                }
            }
            return parts.ToString();
        }

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextW(IntPtr hwnd, [Out] char[] text, int max);

        /// <summary>The window's title as the game set it (through the user32 stand-in).</summary>
        private static string WindowTitle()
        {
            // Reads up to 512 characters; a negative length gives an empty title.
            var title = new char[512];
            // FindWindow with no class and no title asks for any top-level window.
            int length = GetWindowTextW(FindWindow(null, null), title, title.Length);
            return new string(title, 0, Math.Max(length, 0));
        }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hwnd, [Out] int[] rect);

        private static string WindowPosition()
        {
            var rect = new int[4];
            // The left and top of the window rectangle; empty when the call fails.
            return GetWindowRect(FindWindow(null, null), rect) ? " at (" + rect[0] + ", " + rect[1] + ")" : "";
        }

        private static string NameOf(Sprite sprite)
        {
            if (sprite == null)
            {
                return "none";
            }
            if (!string.IsNullOrEmpty(sprite.name))
            {
                return sprite.name;
            }
            Texture texture = sprite.texture;
            // A sprite without a name falls back to its texture, as in 'atlas 256x128', or just
            // '256x128' when the texture is unnamed too.
            return texture == null ? "unnamed" : (string.IsNullOrEmpty(texture.name) ? "" : texture.name + " ") + texture.width + "x" + texture.height;
        }

        /// <summary>
        /// Keeps each object on one output line.
        /// </summary>
        private static string OneLine(string text) => text.Replace("\n", "\\n");

        /// <summary>
        /// At most two decimals in the invariant culture: 3 prints 3, and 0.5 prints 0.5.
        /// </summary>
        private static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        private static string Vector(Vector3 v) => "(" + Number(v.x) + ", " + Number(v.y) + ", " + Number(v.z) + ")";
        #endregion

        #region [ Start-up ]
        private static string FindStreamingAssets()
        {
            // Searches the working folder first, then the folder of the binaries, each up through
            // all its parents.
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "001_Assets", "StreamingAssets");
                    if (Directory.Exists(path))
                    {
                        return path;
                    }
                }
            }
            // This fallback folder may not exist.
            return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        }

        /// <summary>As Unity reads the system language: from the locale (LANG=de_DE.UTF-8 gives German).</summary>
        private static SystemLanguage LanguageFromEnvironment()
        {
            // LC_ALL wins over LANG. An empty LC_ALL is not null, so it gives English without
            // looking at LANG.
            string lang = Environment.GetEnvironmentVariable("LC_ALL") ?? Environment.GetEnvironmentVariable("LANG") ?? "";
            // The language code precedes any territory, encoding or modifier, so pt_BR.UTF-8 gives
            // pt.
            string code = lang.Split('_', '.', '@')[0];
            if (code.Length == 0 || code == "C" || code == "POSIX")
            {
                return SystemLanguage.English;
            }
            try
            {
                // The first word of the culture's English name is parsed as a SystemLanguage, so
                // pt gives Portuguese.
                string name = new CultureInfo(code).EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
            catch (CultureNotFoundException)
            {
                // A code with no known culture gives Unknown.
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>A new process starts with fresh statics; in one process (tests) the player clears those the start relies on.</summary>
        private static void FreshStatics()
        {
            // Resets the profile's private static flag by reflection; if the field is not found,
            // nothing happens.
            typeof(CountryHeroesPlayerProfile).GetField("_initialized", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, false);
            ProfileManager.CurrentProfileCorrupted = false;
            ProfileManager.CorruptedProfileName = null;
            Cheats.Enabled = false;
        }
        #endregion
    }
}
