/*
 * Upgrade panel for one bonus. Its level is read from a persistent resource, and the view shows a
 * frame sprite, level text, localized texts, the next cost and effect stats for that level. Buying
 * converts cost units of money into one unit of the upgrade resource and redraws. It then raises
 * the static UpgradeHandler so every field redraws against the new balance.
 */
using System;
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;

public class UpgradeField : MonoBehaviour {
    [SerializeField] private string      titleKey;
    [SerializeField] private string      descriptionKey;
    [SerializeField] private Sprite[]    frameSprites;
    [SerializeField] private Sprite      maxLvlBtnSprite;
    [SerializeField] private int[]       costs;
    [SerializeField] private Resource    upgradeResource;
    [SerializeField] private Resource    moneyResource;

    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private TextMeshProUGUI effectsText;
    [SerializeField] private TextMeshProUGUI costText;

    [SerializeField] private Image frameImage;

    [SerializeField] private bool simpleInfo;
    [SerializeField] private string infoKey;
    [SerializeField] private UpgradeBonusInfo[] upgradeInfo;

    private int bonusLevel;
    private int money;
    private Button btn;

    public static event Action UpgradeHandler;

    private void Start() {
        UpgradeHandler += OnUpgrade;
        btn = GetComponentInChildren<Button>();

        // The click listener is attached only while a next level exists; with SE_FLAG at its
        // default of 0, a costs array of 4 allows upgrades from levels 0 to 3.
        if (bonusLevel < costs.Length - SE_FLAG) {
            btn.onClick.AddListener(Upgrade);
        }

        UpdateView();
    }

    private void OnDestroy() {
        UpgradeHandler -= OnUpgrade;
    }

    private void OnUpgrade() {
        UpdateView();
    }

    private int SE_FLAG;

    private void UpdateView() {
        bonusLevel = ResourceMarket.GetPersistentResource(upgradeResource);
        // bonusLevel indexes frameSprites and upgradeInfo directly, so both need one entry per
        // level, including the last.
        frameImage.sprite = frameSprites[bonusLevel];

        // Shown one-based; for example, level 2 reads 3/5 when SE_FLAG is 0.
        levelText.text = $"{bonusLevel + 1}/{5 - SE_FLAG}";

        titleText.text = SceneSingleton<LocalizationManager>.Instance.GetString(titleKey);
        descriptionText.text = SceneSingleton<LocalizationManager>.Instance.GetString(descriptionKey);

        if (bonusLevel < costs.Length - SE_FLAG) {
            costText.text = "<sprite=\"Gold\" index=" + 0 + ">" + costs[bonusLevel];
            // Affordability is checked against the next level's cost; for example, level 1 checks
            // costs[1].
            if (!ResourceMarket.HaveResource(moneyResource, costs[bonusLevel])) {
                btn.interactable = false;
            }
        }
        else {
            // At the last level the upgrade button is hidden.
            btn.gameObject.SetActive(false);
        }

        effectsText.text = SceneSingleton<LocalizationManager>.Instance.GetString(infoKey);
        if (!simpleInfo) {
            effectsText.text += " +" + upgradeInfo[bonusLevel].Multiplier + "%";
        }

        effectsText.text += "\n";
        effectsText.text += GetString("UI_ability_duration") + " " + upgradeInfo[bonusLevel].Duration + " " + GetString("UI_bonus_time");
        effectsText.text += "\n";
        effectsText.text += GetString("UI_ability_cooldown") + " " + upgradeInfo[bonusLevel].Cooldown + " " + GetString("UI_bonus_time");
    }

    private string GetString(string key) {
        return SceneSingleton<LocalizationManager>.Instance.GetString(key);
    }

    private void Upgrade() {
        ResourceMarket.Convert(moneyResource, costs[bonusLevel], upgradeResource, 1);
        UpdateView();

        // Raised after this field has redrawn, so it and every other subscribed field redraw once
        // more.
        UpgradeHandler?.Invoke();
    }
}
