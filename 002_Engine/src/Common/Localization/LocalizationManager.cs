/*
 * Loads the locale for the system language from StreamingAssets: a semicolon-separated locale.csv
 * of key and text is read synchronously, then the folder's images are loaded one per request in a
 * coroutine. Runtime lookups go through the instance's _currentLocale. Editor helpers are static
 * and lazily fill a separate loadedLocale, loading its images without a coroutine. In play mode,
 * StringsLoaded is dispatched after the strings and ImageLoaded after each new image, so listeners
 * can refresh text and pictures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Localization
{
    [ExecuteInEditMode]
    public class LocalizationManager : ApplicationSingleton<LocalizationManager>
    {
        /// <summary>
        /// Folder under the streaming assets path that holds one subfolder per language.
        /// </summary>
        private const string LocalizationPath = "Localization";

        private Locale _currentLocale;

        /// <summary>
        /// Editor-side cache, separate from _currentLocale; once set, CheckLocaleInEditor keeps
        /// reusing it.
        /// </summary>
        private static Locale loadedLocale;

        protected override void Init()
        {
            Tuple<string, Locale> tuple = LoadLocale();
            _currentLocale = tuple.Item2;
            // The class also runs in edit mode, and events are sent only while playing.
            if (Application.isPlaying)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LocalizationEvent(LocalizationEventType.StringsLoaded));
            }
            // Only file names ending in png, jpg or jpeg (any letter case) are passed on; the
            // loader rebuilds each path from the locale's language. If the chosen folder does not
            // exist, Directory.GetFiles throws.
            StartCoroutine(LoadImages(Directory.GetFiles(tuple.Item1, "*.*").Where(delegate (string file)
            {
                string lowerCaseFile = file.ToLower();
                return lowerCaseFile.EndsWith("png") || lowerCaseFile.EndsWith("jpg") || lowerCaseFile.EndsWith("jpeg");
            }).Select(Path.GetFileName).ToList()));
        }

        private static Tuple<string, Locale> LoadLocale()
        {
            // Directory: Localization/<system language>, Localization/English or Localization/Default
            SystemLanguage systemLanguage = Application.systemLanguage;
            string locales = Path.Combine(Application.streamingAssetsPath, LocalizationPath);
            string directory;
            SystemLanguage language;
            // For example, with a French system language: Localization/French if present, else
            // Localization/English, else Localization/Default.
            if (Directory.Exists(Path.Combine(locales, systemLanguage.ToString())))
            {
                directory = Path.Combine(locales, systemLanguage.ToString());
                language = systemLanguage;
            }
            else if (Directory.Exists(Path.Combine(locales, SystemLanguage.English.ToString())))
            {
                directory = Path.Combine(locales, SystemLanguage.English.ToString());
                language = SystemLanguage.English;
            }
            else
            {
                directory = Path.Combine(locales, "Default");
                // Unknown marks the Default folder; both image loaders map it back to the folder
                // name "Default".
                language = SystemLanguage.Unknown;
            }

            // Locale file: <directory>/locale.csv
            string localeFile = Path.Combine(directory, "locale.csv");
            // A missing locale.csv gives an empty string table instead of an error, and the
            // directory is still returned so images can load.
            if (!File.Exists(localeFile))
            {
                return new Tuple<string, Locale>(directory, new Locale(language, new Dictionary<string, string>()));
            }
            string[] lines = File.ReadAllLines(localeFile);

            string duplicates = "";
            var strings = new Dictionary<string, string>();

            // One csv line
            foreach (string line in lines)
            {
                // One localization entry
                string[] entry = line.Split(';');
                // Lines without a ';' or with an empty key are skipped. Only the first two fields
                // count, so "menu.start;Start;x" maps menu.start to "Start", and a text cannot
                // contain ';'.
                if (entry.Length <= 1 || entry[0] == "")
                {
                    continue;
                }
                // The first value of a key wins. For "a;1" then "a;2", a maps to "1" and the log
                // reads "Duplicates found: a; ".
                if (strings.ContainsKey(entry[0]))
                {
                    duplicates += entry[0];
                    duplicates += "; ";
                    continue;
                }
                strings.Add(entry[0], entry[1]);
            }

            if (duplicates.Length > 0)
            {
                Debug.LogError("Duplicates found: " + duplicates);
            }

            return new Tuple<string, Locale>(directory, new Locale(language, strings));
        }

        /// <summary>
        /// Returns at most 15 keys containing the text, matched case-sensitively; an empty string
        /// matches every key.
        /// </summary>
        public static List<string> GetKeysList(string partOfKey)
        {
            CheckLocaleInEditor();
            return new List<string>(loadedLocale.Strings.Keys).Where((string key) => key.Contains(partOfKey)).Take(15).ToList();
        }

        public static List<string> GetImagesList(string partOfName)
        {
            CheckLocaleInEditor();
            return new List<string>(loadedLocale.Images.Keys).Where((string imageName) => imageName.Contains(partOfName)).Take(15).ToList();
        }

        /// <summary>
        /// Returns "" for a null, empty or unknown key, whereas the runtime GetString returns the
        /// key itself.
        /// </summary>
        public static string GetStringInEditor(string key)
        {
            CheckLocaleInEditor();
            if (string.IsNullOrEmpty(key))
            {
                return "";
            }
            if (loadedLocale.Strings.ContainsKey(key))
            {
                return loadedLocale.Strings[key];
            }
            return "";
        }

        /// <summary>
        /// Returns null for a null, empty or unknown image name.
        /// </summary>
        public static Sprite GetImageInEditor(string imageName)
        {
            CheckLocaleInEditor();
            if (string.IsNullOrEmpty(imageName))
            {
                return null;
            }
            if (loadedLocale.Images.ContainsKey(imageName))
            {
                return loadedLocale.Images[imageName];
            }
            return null;
        }

        /// <summary>
        /// The first editor call loads strings and images; later calls return at once.
        /// </summary>
        private static void CheckLocaleInEditor()
        {
            if (loadedLocale != null)
            {
                return;
            }
            Tuple<string, Locale> tuple = LoadLocale();
            loadedLocale = tuple.Item2;
            LoadImagesInEditor(Directory.GetFiles(tuple.Item1, "*.*").Where(delegate (string file)
            {
                string lowerCaseFile = file.ToLower();
                return lowerCaseFile.EndsWith("png") || lowerCaseFile.EndsWith("jpg") || lowerCaseFile.EndsWith("jpeg");
            }).Select(Path.GetFileName)
                .ToList());
        }

        /// <summary>
        /// Loads every image within the call, reading the texture straight after creating the
        /// request instead of yielding as LoadImages does.
        /// </summary>
        private static void LoadImagesInEditor(IEnumerable<string> imageNames)
        {
            foreach (string imageName in imageNames)
            {
                // If image isn't already loaded, load one
                if (!loadedLocale.Images.ContainsKey(imageName))
                {
                    string locale = loadedLocale.Language == SystemLanguage.Unknown ? "Default" : loadedLocale.Language.ToString();
                    var uri = Path.Combine(Application.streamingAssetsPath, LocalizationPath, locale, imageName);
                    var request = new WWW("file://" + uri);
                    var texture = request.texture;
                    request.Dispose();
                    // The rect covers the whole texture, and a zero pivot puts the sprite's origin
                    // at its bottom-left corner.
                    var sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);

                    if (!loadedLocale.Images.ContainsKey(imageName))
                    {
                        loadedLocale.Images.Add(imageName, sprite);
                    }
                }
            }
        }

        /// <summary>
        /// Yields on each request, so images arrive over several frames and GetImage returns null
        /// for a name until its load finishes.
        /// </summary>
        private IEnumerator LoadImages(IEnumerable<string> imageNames)
        {
            foreach (string imageName in imageNames)
            {
                // If image isn't already loaded, load one
                if (!_currentLocale.Images.ContainsKey(imageName))
                {
                    string locale = _currentLocale.Language == SystemLanguage.Unknown ? "Default" : _currentLocale.Language.ToString();
                    string path = Path.Combine(Application.streamingAssetsPath, LocalizationPath, locale, imageName);
                    WWW localFile = new WWW("file://" + path);
                    yield return localFile;

                    // A 1x1 placeholder; LoadImageIntoTexture replaces its size and pixels with
                    // the decoded image.
                    Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                    localFile.LoadImageIntoTexture(texture);
                    localFile.Dispose();
                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
                    // Keeps Add from throwing if the same name was added while this request was
                    // pending.
                    if (!_currentLocale.Images.ContainsKey(imageName))
                    {
                        _currentLocale.Images.Add(imageName, sprite);
                    }
                    // Sent once per newly loaded image, so listeners can query GetImage again.
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new LocalizationEvent(LocalizationEventType.ImageLoaded));
                }
            }
        }

        public Sprite GetImage(string imageName)
        {
            // Returns null when no locale is loaded or the image is not loaded yet.
            if (_currentLocale != null && _currentLocale.Images.ContainsKey(imageName))
            {
                return _currentLocale.Images[imageName];
            }
            return null;
        }

        public string GetString(string key)
        {
            // On a miss, the key itself comes back; for example, GetString("menu.quit") with no
            // entry returns "menu.quit", so an untranslated text shows its key. A null or empty
            // key is returned unchanged.
            if (_currentLocale == null || string.IsNullOrEmpty(key) || !_currentLocale.Strings.ContainsKey(key))
            {
                return key;
            }
            return _currentLocale.Strings[key];
        }
    }
}
