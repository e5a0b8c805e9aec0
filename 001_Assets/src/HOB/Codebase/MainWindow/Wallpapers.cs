/*
 * Browses and saves the JPEG wallpapers kept in StreamingAssets/Wallpapers. Awake collects the
 * file paths and starts a coroutine that loads them one by one into _wallpapers. That sprite array
 * runs parallel to _wallpapersNames and is indexed by _currentIndex. Scroll moves the index with
 * wrap-around. Saving takes two steps: SaveWallpaper() builds a documents folder and confirms it
 * through WallpaperConfirmation, and SaveWallpaper(string) copies the file.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Main {
	public class Wallpapers : Window {
		[SerializeField]
		private Image _image;

		[SerializeField]
		private WallpaperConfirmation _confirmationWindow;

		private string[] _wallpapersNames;

		private Sprite[] _wallpapers;

		private int _currentIndex;

		private void Awake() {
			string wallpapersFolder = Path.Combine(Application.streamingAssetsPath, "Wallpapers");
			// Keeps only the paths whose lowercased name ends in "jpg".
			_wallpapersNames = Directory.GetFiles(wallpapersFolder, "*.*").Where(file => file.ToLower().EndsWith("jpg")).ToArray();
			_wallpapers = new Sprite[_wallpapersNames.Length];
			this.StartCoroutine(this.LoadImages());
		}

		private IEnumerator LoadImages() {
			for (int i = 0; i < this._wallpapersNames.Length; i++) {
				string path = this._wallpapersNames[i];
				WWW www = new WWW("file://" + path);
				// Files load one at a time. Until a file has finished loading, its slot in
				// _wallpapers stays null and ShowCurrent displays no sprite.
				yield return www;
				Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
				// load texture into it
				www.LoadImageIntoTexture(texture);
				www.Dispose();
				Sprite sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), Vector2.zero);
				this._wallpapers[i] = sprite;
				SceneSingleton<EventManager>.Instance.DispatchEvent(new LocalizationEvent(LocalizationEventType.CHANGED));
			}
		}

		public override void Show() {
			base.Show();
			this.ShowCurrent();
		}

		/// <summary>
		/// The index wraps to the opposite end. With four wallpapers, 3 + 1 gives 0 and 0 - 1 gives
		/// 3. A step that overshoots further, such as 0 - 3, also lands on 3 rather than wrapping
		/// by the remainder.
		/// </summary>
		public void Scroll(int direction) {
			this._currentIndex += direction;
			if (this._currentIndex < 0) {
				this._currentIndex = this._wallpapersNames.Length - 1;
			}
			else if (this._currentIndex > this._wallpapersNames.Length - 1) {
				this._currentIndex = 0;
			}

			this.ShowCurrent();
		}

		public void SaveWallpaper() {
			string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
				documentsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents");
			}

			string folderName = Application.productName;
			char[] chars = folderName.ToCharArray();

			for (int i = chars.Length - 1; i >= 0; i--) {
				if (!char.IsLetterOrDigit(chars[i]) && !char.IsWhiteSpace(chars[i])) {
					folderName = folderName.Remove(i, 1);
				}
			}

			documentsPath = Path.Combine(documentsPath, folderName);

			this._confirmationWindow.Show(documentsPath);
		}

		public void SaveWallpaper(string documentsPath) {
			if (!Directory.Exists(documentsPath)) {
				Directory.CreateDirectory(documentsPath);
			}

			// Copies the file under its original name, replacing any existing copy.
			File.Copy(_wallpapersNames[_currentIndex], Path.Combine(documentsPath, Path.GetFileName(this._wallpapersNames[_currentIndex])), true);
		}

		private void ShowCurrent() {
			this._image.preserveAspect = true;
			this._image.sprite = this._wallpapers[this._currentIndex];
		}
	}
}
