/*
 * Profile selection window that places the existing profile names onto a fixed pool of pre-placed
 * rows, each with a Toggle and a label. UpdateUI shows one row per name, hides the rest and turns
 * on the row of the active profile, so the pool size caps how many profiles can be added. Deleting
 * and switching read the profile name back from a row's label text, so the label must hold the
 * exact profile name. Switching also reapplies the new profile's audio, cursor and fullscreen
 * settings before closing.
 */
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
    public class Profiles : Window
    {
        [SerializeField]
        private GameObject[] _playerStrings;

        [SerializeField]
        private Button _addPlayer;

        [SerializeField]
        private Button _deletePlayer;

        [SerializeField]
        private ToggleGroup _toggleGroup;

        public override void Show()
        {
            base.Show();
            UpdateUI();
        }

        public void UpdateUI()
        {
            List<string> playerNames = SceneSingleton<ProfileManager>.Instance.GetProfileNames();

            // Example: with 5 rows and 5 profiles Add is disabled, and with a single profile
            // Delete is disabled, so the last profile cannot be removed through this window.
            _addPlayer.interactable = playerNames.Count < _playerStrings.Length;
            _deletePlayer.interactable = playerNames.Count > 1;

            for (int i = 0; i < _playerStrings.Length; i++)
            {
                GameObject playerString = _playerStrings[i];

                if (i < playerNames.Count)
                {
                    playerString.SetActive(true);

                    playerString.GetComponentInChildren<TextMeshProUGUI>().text = playerNames[i];
                    // Matching is an exact string comparison against the active profile's
                    // PlayerName.
                    playerString.GetComponent<Toggle>().isOn = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName == playerNames[i];
                }
                else
                {
                    // Unused rows are switched off before hiding, because DeleteSelectedPlayer
                    // checks isOn on every row, hidden ones included.
                    playerString.GetComponent<Toggle>().isOn = false;
                    playerString.SetActive(false);
                }
            }
        }

        public void DeleteSelectedPlayer()
        {
            foreach (GameObject player in _playerStrings)
            {
                // Only the first row whose toggle is on is deleted.
                if (player.GetComponent<Toggle>().isOn)
                {
                    SceneSingleton<ProfileManager>.Instance.DeleteProfile<CountryHeroesPlayerProfile>(player.GetComponentInChildren<TextMeshProUGUI>().text);
                    break;
                }
            }

            // The greeting and the rows are refreshed because the set of profile names has
            // changed.
            SceneSingleton<PlayerName>.Instance.UpdatePlayerName();
            UpdateUI();
        }

        public void ChangeSelectedPlayer()
        {
            // The fullscreen flag is captured before switching, so the screen size is rechecked
            // only when the new profile's setting differs.
            bool initialFullscreen = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen;

            // Only the first active toggle is used; if none is on, the active profile stays as it
            // was, but its settings are still reapplied.
            foreach (Toggle toggleGroupToggle in _toggleGroup.ActiveToggles())
            {
                SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(toggleGroupToggle.GetComponentInChildren<TextMeshProUGUI>().text);
                break;
            }

            SceneSingleton<AudioManager>.Instance.SetSoundVolume(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SoundVolume);
            SceneSingleton<AudioManager>.Instance.SetMusicVolume(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().MusicVolume);
            SceneSingleton<GameCursor.CursorManager>.Instance.UpdateSystemCursor();

            if (initialFullscreen != SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen)
            {
                SceneSingleton<ScreensizeManager>.Instance.CheckScreenSize();
            }
            
            Close();

            // The greeting is refreshed only when ProfileManager does not flag the current profile
            // as corrupted.
            if (!ProfileManager.CurrentProfileCorrupted)
            {
                SceneSingleton<PlayerName>.Instance.UpdatePlayerName();
            }
        }

        protected void Update()
        {
        }
    }
}
