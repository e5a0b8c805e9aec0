/*
 * Plays comic sequences frame by frame in a window. On Awake and on every LevelUnlockEvent it
 * scans the configured comics in order and picks the first one that is due. A comic is due when it
 * has no required level or that level is complete, and the active profile has not yet recorded it
 * under "comics" plus the level name. Show(int) replays a comic by index regardless of that
 * record. NextComicsFrame advances through the frames and hides the window after the last one.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class ComicsWindow : Window
    {
        [SerializeField]
        private Image _comicsImage;
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Comics[] _comicses;

        private int _comicsFrameIndex;

        private ComicsFrame[] _comicsFrames;

        private void Awake()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);

            // Runs the check at once, so a comic already due from earlier progress appears without
            // waiting for an event.
            OnLevelUnlock(null);
        }

        private void OnLevelUnlock(LevelUnlockEvent obj)
        {
            foreach (Comics comics in _comicses)
            {                
                // An empty ShowAfterLevel makes the comic due from the start, and its seen key is
                // then just "comics".
                if (
                    string.IsNullOrEmpty(comics.ShowAfterLevel)
                    ||
                    SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(comics.ShowAfterLevel).Complete
                    )
                {
                    // A stored count not above float.Epsilon means the comic has not been seen;
                    // saving 1 afterwards stops it from showing automatically again.
                    if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount("comics" + comics.ShowAfterLevel) <= float.Epsilon)
                    {                        
                        Show(comics.ComicsFrames);
                        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SavePersistentResourceCount("comics" + comics.ShowAfterLevel, 1);
                        // At most one comic opens per check; the next due comic is picked on a
                        // later call.
                        break;
                    }
                }
            }
        }

        public void Show(int index)
        {
            Show(_comicses[index].ComicsFrames);
        }

        private void Show(ComicsFrame[] comicsFrames)
        {
            // Each sequence restarts at its first frame, and the window object is activated
            // directly through _window.
            _comicsFrameIndex = 0;
            _comicsFrames = comicsFrames;
            _window.SetActive(true);
            ShowCurrentComicsFrame();
        }

        private void ShowCurrentComicsFrame()
        {
            ComicsFrame comicsFrame = _comicsFrames[_comicsFrameIndex];
            _comicsImage.sprite = comicsFrame.Sprite;

            if (string.IsNullOrEmpty(comicsFrame.LocalizationKey))
            {
                _text.text = string.Empty;
                return;
            }

            _text.text = SceneSingleton<LocalizationManager>.Instance.GetString(comicsFrame.LocalizationKey);
            // A literal backslash-n pair in the localized string is turned into a real line break.
            _text.text = _text.text.Replace("\\n", "\n");
        }

        public void NextComicsFrame()
        {
            _comicsFrameIndex++;

            // Example: with 3 frames, the third click moves the index to 3, which hides the
            // window.
            if (_comicsFrameIndex >= _comicsFrames.Length)
            {
                _window.SetActive(false);
                return;
            }

            ShowCurrentComicsFrame();
        }

        private void OnDestroy()
        {
            // The null-conditional skips removal when the event manager instance is null during
            // teardown.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }
    }
}
