/*
 * Shows the walkthrough screen: one toggle per level, locked until a required level is complete,
 * plus a screenshot, a localized description and hero icons for the selected level. Show, opened
 * from the menu, restores the selection saved in the persistent resource "Walkthrough" and pauses
 * a running level if there is one. ShowFromLevel instead selects the toggle whose config matches
 * the running level. Both call UpdateToggles before ShowSelectedLevel, because ShowSelectedLevel
 * reads which toggle is on. Close stores the selected index for the next Show.
 */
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
			this.UpdateToggles((Level.CountryHeroesLevelConfig)Belmera.Utils.Singleton.SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig);
			this.ShowSelectedLevel();
		}

		/// <summary>
		/// A toggle is unlocked when ActivateAfterLevel is empty or when the active profile's
		/// result for that level is complete. Every toggle is switched off first. With no config,
		/// levelToSelect ends up as the last unlocked toggle; with a config, it is the unlocked
		/// toggle matching that config. On the menu path it only decides whether any toggle gets
		/// switched on, and the saved index picks which one.
		/// </summary>
		private void UpdateToggles(Level.CountryHeroesLevelConfig levelConfig = null) {
			WalkthroughLevel levelToSelect = null;
			foreach (WalkthroughLevel walkthroughLevel in this._walkthroughLevels) {
				if(string.IsNullOrEmpty(walkthroughLevel.ActivateAfterLevel) || SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(walkthroughLevel.ActivateAfterLevel).Complete) {
					walkthroughLevel.Toggle.interactable = true;
					if ((levelConfig == null) || levelConfig == walkthroughLevel.LevelConfig) {
						levelToSelect = walkthroughLevel;
					}
				}
				else {
					walkthroughLevel.Toggle.interactable = false;
				}

				walkthroughLevel.Toggle.isOn = false;
			}

			if (levelToSelect != null) {
				if (!isShowedFromLevel) {
					int value = ResourceMarket.GetPersistentResource("Walkthrough");
					_walkthroughLevels[value].Toggle.isOn = true;
				}
				else {
					levelToSelect.Toggle.isOn = true;
				}
			}
		}

		public void ShowSelectedLevel() {
			this._levelImage.sprite = null;
			this._levelImage.color = Color.clear;
			this._levelDescription.text = "";
			foreach (WalkthroughLevel walkthroughLevel in this._walkthroughLevels) {
				if (walkthroughLevel.Toggle.isOn) {
					this._levelImage.sprite = walkthroughLevel.Screenshot;
					this._levelImage.color = Color.white;
					this._levelDescription.text = Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(walkthroughLevel.Description);
					// Turns literal backslash-n sequences in the localized text into real line
					// breaks.
					_levelDescription.text = _levelDescription.text.Replace("\\n", "\n");
					foreach (var item in heroesIcons) {
						item.gameObject.SetActive(false);
					}

					selectedLevel = _walkthroughLevels.ToList().IndexOf(walkthroughLevel);
					int i = 0;
					foreach (var hero in walkthroughLevel.Heroes) {
						// Each hero fills the next icon slot, with its sprite picked by the enum's
						// integer value. Slots beyond the hero count stay hidden.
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
