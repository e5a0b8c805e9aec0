/*
 * Checks the corrupted-profile flag every frame. When the flag is set, it puts the profile's name
 * into the message, switches the active profile to an empty name, and clears the flag so this runs
 * only once. Then it shows the window.
 */
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main {
	public class ProfileErrorWindow : Window {
		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField, LocalizationKey]
		private string _textKey;

		private void Update() {
			if (ProfileManager.CurrentProfileCorrupted) {
				string textString = SceneSingleton<LocalizationManager>.Instance.GetString(this._textKey);
				textString = textString.Replace("%PLAYER_NAME%", ProfileManager.CorruptedProfileName);
				this._text.text = textString;
				SceneSingleton<ProfileManager>.Instance.SetActiveProfile<Profile.CountryHeroesPlayerProfile>("");
				ProfileManager.CurrentProfileCorrupted = false;
				this.Show();
			}
		}
	}
}
