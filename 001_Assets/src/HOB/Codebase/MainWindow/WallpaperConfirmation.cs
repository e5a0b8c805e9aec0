/*
 * Asks the player to confirm saving the current wallpaper, showing the localized text with %PATH%
 * replaced by the target folder. Ok passes that folder to Wallpapers.SaveWallpaper and closes the
 * window.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Main {
	public class WallpaperConfirmation : Window {
		[SerializeField]
		private Wallpapers _wallpapers;

		[SerializeField]
		private TextMeshProUGUI _text;

		[SerializeField, LocalizationKey]
		private string _localeKey;

		private string _documentPath;

		public void Show(string path) {
			this.Show();
			this._documentPath = path;
			string localizedText = SceneSingleton<LocalizationManager>.Instance.GetString(this._localeKey);
			localizedText = localizedText.Replace("%PATH%", path);
			this._text.text = localizedText;
		}

		public void Ok() {
			this._wallpapers.SaveWallpaper(this._documentPath);
			this.Close();
		}
	}
}
