/*
 * Drives the level-select map. On Start it re-activates the current player's profile and hooks
 * every level button's click to selection. It then preselects the last active non-bonus button in
 * list order and scrolls the view to it. Selecting a button moves a highlight image onto it and
 * remembers its scene, and a second click within 0.2 s loads that scene. With cheats enabled, an
 * on-screen button marks the next incomplete level complete and dispatches a LevelUnlockEvent so
 * gated UI refreshes.
 */
using Profile;
using Belmera.Common;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class Map : MonoBehaviour
    {
        [SerializeField]
        private List<LevelButton> _levelButtons;

        [SerializeField]
        private Image _selectedLevelImage;

        [SerializeField]
        private ScrollRect _scrollRect;

        private float _lastClickTime;
        private string _selectedLevel;

        void OnApplicationFocus(bool hasFocus)
        {
            // Mutes all audio while the application lacks focus.
            AudioListener.volume = hasFocus ? 1f : 0f;
        }

        public void PlayLevel()
        {
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene(_selectedLevel);
        }

        private void Awake()
        {
            CountryHeroesPlayerProfile.Initialize();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Calls SetActiveProfile with the active profile's own player name.
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);

            // Falls back to the first button when no button qualifies.
            LevelButton selectedLevelButton = _levelButtons[0];

            foreach (LevelButton levelButton in _levelButtons)
            {
                // Since C# 5 the foreach variable is fresh on each iteration, so each listener
                // selects its own button.
                levelButton.GetComponent<Button>().onClick.AddListener(() => OnLevelSelected(levelButton));

                // Buttons whose GameObject name contains "Bonus" are skipped, so preselection
                // lands on the last unlocked non-bonus button in the list.
                if (levelButton != null && levelButton.IsActive() && !levelButton.name.Contains("Bonus"))
                {
                    selectedLevelButton = levelButton;
                }
            }

            OnLevelSelected(selectedLevelButton, true);
        }

        private void OnLevelSelected(LevelButton levelButton, bool updateScroll = false)
        {
            // Locked buttons ignore clicks.
            if (!levelButton.Active)
            {
                return;
            }

            // Example: a click at 10.0 s selects a level; a second click on it at 10.15 s is
            // within 0.2 s and plays it, while one at 10.3 s only reselects and restarts the
            // timer.
            if (levelButton.LevelScene == _selectedLevel && Mathf.Abs(_lastClickTime - Time.time) < 0.2f)
            {
                PlayLevel();
                return;
            }

            _lastClickTime = Time.time;
            _selectedLevelImage.transform.position = levelButton.transform.position;
            
            _selectedLevel = levelButton.LevelScene;

            if (!updateScroll)
            {
                return;
            }

            Vector2 buttonPosition = new Vector2(levelButton.transform.localPosition.x, levelButton.transform.localPosition.y);

            // Shifts the button's local position by half the scroll rect's size and divides by
            // that size to get 0..1 scroll coordinates; e.g. a 1000×600 rect and a button at (250,
            // -150) give (0.75, 0.25).
            _scrollRect.normalizedPosition = (buttonPosition + (_scrollRect.transform as RectTransform).rect.size / 2) / (_scrollRect.transform as RectTransform).rect.size;
        }

        private void OnGUI()
        {
            // The cheat panel is drawn only when Cheats.Enabled is set.
            if (!Cheats.Enabled)
            {
                return;
            }

            if (GUILayout.Button("Unlock next level"))
            {
                foreach (LevelButton levelButton in _levelButtons)
                {
                    // Each press unlocks only the first incomplete level in list order, setting it
                    // complete with three stars.
                    if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(levelButton.LevelScene).Complete)
                    {
                        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(levelButton.LevelScene).Complete = true;
                        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(levelButton.LevelScene).StarsCount = 3;

                        SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelUnlockEvent(LevelUnlockEventType.Unlocked));

                        break;
                    }
                }
            }
        }
    }
}
