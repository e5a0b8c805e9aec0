/*
 * Lets the player preview soundtrack clips and copy their files into a folder under the user's
 * documents. PlayPause uses the scene AudioManager to swap the music between a chosen clip and the
 * main track, and _currentPlaying then decides which buttons show the pause sprites and which show
 * the play sprites. Saving takes two steps. SaveTrack(int) builds the target folder and passes it,
 * with the index, to the confirmation window. SaveTrack(int, string) creates that folder and
 * copies the file.
 */
using System;
using System.IO;
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Main {
	public class Soundtracks : Window {
		[SerializeField]
		private AudioClip _mainTrack;

		[SerializeField]
		private AudioClip[] _tracks;

		[SerializeField]
		private Button[] _playPauseButtons;

		[SerializeField]
		private string[] _trackNames;

		[SerializeField]
		private ButtonState _playsSpriteState;

		[SerializeField]
		private ButtonState _pauseSpriteState;

		[SerializeField]
		private SoundtrackConfirmation _confirmationWindow;

		/// <summary>
		/// Index of the clip being previewed, or -1 while the main track plays. The same index
		/// selects from _tracks, _trackNames and _playPauseButtons.
		/// </summary>
		private int _currentPlaying = -1;

		public override void Close() {
			base.Close();
			_currentPlaying = -1;
			SceneSingleton<AudioManager>.Instance.PlayMusic(_mainTrack, MusicSwitchType.SMOOTH_SWITCH, 1f);
			UpdateIcons();
		}

		/// <summary>
		/// Pressing the button of the clip already playing returns to the main track. Any other
		/// index starts that clip. Both switches crossfade.
		/// </summary>
		public void PlayPause(int trackIndex) {
			if (_currentPlaying == trackIndex) {
				_currentPlaying = -1;
				SceneSingleton<AudioManager>.Instance.PlayMusic(_mainTrack, MusicSwitchType.CROSSFADE, 1f);
			}
			else {
				_currentPlaying = trackIndex;
				SceneSingleton<AudioManager>.Instance.PlayMusic(_tracks[trackIndex], MusicSwitchType.CROSSFADE, 1f);
			}

			UpdateIcons();
		}

		public void SaveTrack(int trackIndex) {
			string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
				documentsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents");
			}

			string folderName = Application.productName;
			char[] chars = folderName.ToCharArray();
			// The loop walks backwards so that each Remove leaves the positions of the characters
			// not yet visited unchanged, which keeps chars in step with folderName. For example,
			// "A:B 2" becomes "AB 2".
			for (int i = chars.Length - 1; i >= 0; i--) {
				if (!char.IsLetterOrDigit(chars[i]) && !char.IsWhiteSpace(chars[i])) {
					folderName = folderName.Remove(i, 1);
				}
			}

			documentsPath = Path.Combine(documentsPath, folderName);
			_confirmationWindow.Show(documentsPath, trackIndex);
		}

		public void SaveTrack(int trackIndex, string documentsPath) {
			if (!Directory.Exists(documentsPath)) {
				Directory.CreateDirectory(documentsPath);
			}

			// The source is StreamingAssets/Soundtrack/<name>. It is copied under the same name
			// and replaces any existing copy.
			File.Copy(Path.Combine(Application.streamingAssetsPath, "Soundtrack", _trackNames[trackIndex]),
			          Path.Combine(documentsPath, _trackNames[trackIndex]), true);
		}

		private void UpdateIcons() {
			for (int i = 0; i < _playPauseButtons.Length; i++) {
				var button = _playPauseButtons[i];
				button.GetComponent<Image>().sprite = i == _currentPlaying ? _pauseSpriteState.NormalSprite : _playsSpriteState.NormalSprite;
				button.spriteState = i == _currentPlaying ? _pauseSpriteState.SpriteState : _playsSpriteState.SpriteState;
			}
		}

		[System.Serializable]
		private struct ButtonState {
			public Sprite NormalSprite;

			public SpriteState SpriteState;
		}
	}
}
