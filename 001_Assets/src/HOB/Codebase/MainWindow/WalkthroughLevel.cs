/*
 * Holds one walkthrough entry: its level config, the level that unlocks it, its heroes and its
 * toggle. Awake writes the label. Description yields "Walkthrough_<n>", which serves both as the
 * localization key and as the name of the screenshot file. That file is loaded on the first read
 * of Screenshot and cached afterwards.
 */
using System.Collections.Generic;
using System.IO;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Main {
	public class WalkthroughLevel : MonoBehaviour {
		[SerializeField]
		private Level.CountryHeroesLevelConfig _levelConfig;

		[SerializeField]
		private string _activateAfterLevel;
		public List<Heroes> Heroes;
		

		public Level.CountryHeroesLevelConfig LevelConfig {
			get {
				return _levelConfig;
			}
		}

		public Sprite Screenshot {
			get {
				if (this._screenshot == null) {
					this._screenshot = this.GetSprite();
				}

				return this._screenshot;
			}
		}

		public string Description {
			get {
				return "Walkthrough_" + LevelConfig.NumForHobsInt.ToString();
			}
		}

		public Toggle Toggle {
			get {
				if (this._toggle == null) {
					this._toggle = base.GetComponent<Toggle>();
				}

				return this._toggle;
			}
		}

		public string ActivateAfterLevel {
			get {
				return this._activateAfterLevel;
			}
		}


		private void Awake() {
			int levelNumber = LevelConfig.NumForHobsInt;
			if (LevelConfig.LevelType == LevelTypes.bonus) {
				// Bonus and looting levels are labelled by their own numbering. For example, a
				// bonus level with NumForHobsInt 35 shows 3.
				levelNumber -= 32;
			}
			if (LevelConfig.LevelType == LevelTypes.looting) {
				levelNumber -= 43;
			}

			this.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(LevelConfig.LevelPrefixKey)
				+ " " + levelNumber.ToString();
		}

		private Sprite GetSprite() {
			byte[] data = File.ReadAllBytes(Application.streamingAssetsPath + "/Guides/" + Description + ".jpg");
			// The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
			// size of the JPEG.
			Texture2D texture2D = new Texture2D(2, 2);
			texture2D.LoadImage(data);
			return Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100f);
		}

		private Toggle _toggle;

		private Sprite _screenshot;
	}
}
