/*
 * A window whose two toggles mirror and set the active player profile's GameMode, with 0 paired to
 * the easy toggle and 1 to the normal toggle. Show loads the toggles from the profile, and Apply
 * writes the chosen mode back and closes the window.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
    public class Difficulty : Window
    {
        [SerializeField]
        private Toggle _easyTogggle;
        [SerializeField]
        private Toggle _normalTogggle;

        public override void Show()
        {
            base.Show();
            // Runs after base.Show, so the toggles reflect the profile each time the window opens.
            UpdateToggles();
        }

        private void UpdateToggles()
        {
            CountryHeroesPlayerProfile countryHeroesPlayerProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

            _easyTogggle.isOn = countryHeroesPlayerProfile.GameMode == 0;
            _normalTogggle.isOn = countryHeroesPlayerProfile.GameMode == 1;
        }

        public void Apply()
        {
            // If neither toggle is on, GameMode is left unchanged; if both are on, easy wins.
            if (_easyTogggle.isOn)
            {
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GameMode = 0; 
            }
            else if (_normalTogggle.isOn)
            {
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GameMode = 1;
            }

            Close();
        }
    }
}
