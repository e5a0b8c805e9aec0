/*
 * Shows a localized label, an inline gold sprite and the persistent amount of moneyResource. It
 * refreshes at start and whenever UpgradeField raises UpgradeHandler.
 */
using UnityEngine;
using TMPro;
using Sylvan;
using Belmera.Game.Resources;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;

public class MoneyView : MonoBehaviour
{
    [SerializeField]
    private string localizationKey;
    [SerializeField]
    private Resource moneyResource;
    private TextMeshProUGUI textField;

    // Start is called before the first frame update
    void Start()
    {
        textField = GetComponent<TextMeshProUGUI>();
        UpgradeField.UpgradeHandler += UpdateView;
        UpdateView();
    }

    private void UpdateView()
    {
        int money = ResourceMarket.GetPersistentResource(moneyResource);
        // The sprite tag is TextMesh Pro rich text that inlines the sprite named Gold from the
        // active sprite asset.
        textField.text = SceneSingleton<LocalizationManager>.Instance.GetString(localizationKey) + " <sprite=\"Gold\" index=0> " + money;
    }

    private void OnDestroy()
    {
        UpgradeField.UpgradeHandler -= UpdateView;
    }
}
