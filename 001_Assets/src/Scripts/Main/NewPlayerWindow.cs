/*
 * Window for naming a new player profile. On Start it opens itself only when no profile is active
 * and ProfileManager does not flag the current one as corrupted, and it waits for the preloader to
 * hide first. OK is enabled only for a non-blank name that matches no existing profile name,
 * ignoring case. Cancel is enabled only when the active profile already has a player name.
 * CreatePlayer names or switches the profile, stores the tutorial resource under both game modes,
 * refreshes the greeting and then opens the difficulty window.
 */
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
    public class NewPlayerWindow : Window
    {
        [SerializeField]
        private TMP_InputField _inputField;

        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private Button _okButton;

        [SerializeField]
        private Window _difficultWIndow;

        void Start()
        {
            if (string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.ActiveProfileName) && !ProfileManager.CurrentProfileCorrupted)
            {
                StartCoroutine(DelayedShow());
            }
        }

        IEnumerator DelayedShow()
        {
            // Polls every 0.1 s until the preloader object is inactive, then waits a further 0.3 s
            // before showing.
            while (SceneSingleton<Preloader>.Instance.gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(0.1f);
            }
            
            yield return new WaitForSeconds(0.3f);

            Show();
        }

        public override void Show()
        {
            base.Show();
            UpdateButtons();
            // An unnamed active profile gets the localized "player" default in the field;
            // otherwise the field starts empty.
            _inputField.text = string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName) 
                ? SceneSingleton<LocalizationManager>.Instance.GetString("player")
                : "";
        }

        public void OnInputChange()
        {
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            _cancelButton.interactable = !string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
            // Example: with an existing profile "Hero", typing "hero" disables OK, because
            // OrdinalIgnoreCase treats the two as equal.
            _okButton.interactable = !string.IsNullOrWhiteSpace(_inputField.text) && SceneSingleton<ProfileManager>.Instance.GetProfileNames().All(n => !string.Equals(n, _inputField.text, StringComparison.OrdinalIgnoreCase));
        }

        public void CreatePlayer()
        {
            // An active profile without a player name is reused by renaming it; otherwise
            // SetActiveProfile is called with the typed name.
            if (string.IsNullOrEmpty(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName))
            {
                SceneSingleton<ProfileManager>.Instance.RenameActiveProfile(_inputField.text);
            }
            else
            {
                SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(_inputField.text);
            }

            CountryHeroesPlayerProfile playerProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
            // GameMode is set to 0 and the tutorial count of 1 is saved, then the same is done
            // with 1, so the profile is left at GameMode 1.
            playerProfile.GameMode = 0;
            playerProfile.SavePersistentResourceCount("tutorial", 1);
            playerProfile.GameMode = 1;
            playerProfile.SavePersistentResourceCount("tutorial", 1);

            SceneSingleton<PlayerName>.Instance.UpdatePlayerName();

            Close();

            // Opens the referenced follow-up window only after this one has closed.
            _difficultWIndow.Show();
        }

        protected void Update()
        {
        }
    }
}
