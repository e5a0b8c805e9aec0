using System.Linq;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Profile;
using TMPro;
using Belmera.Common.Localization;

namespace Main {
	public class Walkthrough : Window {
		[SerializeField]
		private Image _levelImage;

		[SerializeField]
		private TextMeshProUGUI _levelDescription;

		[SerializeField]
		private WalkthroughLevel[] _walkthroughLevels;

		[SerializeField]
		private Image[] heroesIcons;
		[SerializeField]
		private Sprite[] heroesHeads;
		private int selectedLevel;

		private bool isShowedFromLevel;

		public override void Show() {
			this.isShowedFromLevel = false;
			base.Show();
			this.UpdateToggles();
			this.ShowSelectedLevel();
			if (SceneSingleton<Belmera.Game.Level.Level>.Instance != null) {
				SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;
			}
		}

		public void ShowFromLevel() {
			this.isShowedFromLevel = true;
			base.Show();
			this.UpdateToggles((Level.CountryHeroesLevelConfig)(object)Belmera.Utils.Singleton.SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig);
			this.ShowSelectedLevel();
		}

		private void UpdateToggles(Level.CountryHeroesLevelConfig levelConfig = null) {
			WalkthroughLevel walkThroughLevelConfig = null;
			foreach (WalkthroughLevel walkThroughLevelConfig2 in this._walkthroughLevels) {
				if(string.IsNullOrEmpty(walkThroughLevelConfig2.ActivateAfterLevel) || SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(walkThroughLevelConfig2.ActivateAfterLevel).Complete) {
					walkThroughLevelConfig2.Toggle.interactable = true;
					if ((levelConfig == null) || levelConfig == walkThroughLevelConfig2.LevelConfig) {
						walkThroughLevelConfig = walkThroughLevelConfig2;
					}
				}
				else {
					walkThroughLevelConfig2.Toggle.interactable = false;
				}

				walkThroughLevelConfig2.Toggle.isOn = false;
			}

			if (walkThroughLevelConfig != null) {
				if (!isShowedFromLevel) {
					int value = ResourceMarket.GetPersistentResource("Walkthrough");
					_walkthroughLevels[value].Toggle.isOn = true;
				}
				else {
					walkThroughLevelConfig.Toggle.isOn = true;
				}
			}
		}

		public void ShowSelectedLevel() {
			this._levelImage.sprite = null;
			this._levelImage.color = Color.clear;
			this._levelDescription.text = "";
			foreach (WalkthroughLevel walkThroughLevelConfig in this._walkthroughLevels) {
				if (walkThroughLevelConfig.Toggle.isOn) {
					this._levelImage.sprite = walkThroughLevelConfig.Screenshot;
					this._levelImage.color = Color.white;
					this._levelDescription.text = Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(walkThroughLevelConfig.Description);
					_levelDescription.text = _levelDescription.text.Replace("\\n", "\n");
					foreach (var item in heroesIcons) {
						item.gameObject.SetActive(false);
					}

					selectedLevel = _walkthroughLevels.ToList().IndexOf(walkThroughLevelConfig);
					int i = 0;
					foreach (var hero in walkThroughLevelConfig.Heroes) {
						heroesIcons[i].sprite = heroesHeads[(int)hero];
						heroesIcons[i].gameObject.SetActive(true);
						i++;
					}
					break;
				}
			}
		}

		public override void Close() {
			ResourceMarket.SavePersistentResource("Walkthrough", selectedLevel);
			base.Close();
		}
	}
}
