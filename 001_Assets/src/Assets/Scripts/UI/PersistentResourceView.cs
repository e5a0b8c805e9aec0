/*
 * Shows a persistent profile count as text in the form count/9, and shows a hover tooltip for the
 * upgrade resource. The text is refreshed once in Start and again on every ResourceValueEvent,
 * whatever resource the event concerns, through the listener added in OnEnable and removed in
 * OnDisable. Counts come from the active profile via ProfileManager and can be reduced by three
 * per upgrade level.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class PersistentResourceView : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
    [Header("Ключ локализации для названия ресурса")]
    [SerializeField]
    private string titleKey;
    [SerializeField]
    private string resourceName;
    [SerializeField]
    private Resource resource;
    [Header("Отнимать  потраченные ресурсы")]
    [SerializeField]
    private bool subtractUpgrades;
    [Header("Заполняется, чтобы корректно отображать ресурсы в распоряжении пользователя")]
    [SerializeField]
    private Resource upgradeResource;
    
    private TextMeshProUGUI text;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Without an upgrade resource no tooltip appears, though OnPointerExit still calls Hide.
        if (upgradeResource == null)
        {
            return;
        }
        string title = SceneSingleton<LocalizationManager>.Instance.GetString(titleKey);
        // Resources whose name contains the literal checked here get a tooltip without a level
        // number; all others show their persistent count as the level, two units below this
        // object.
        if (!upgradeResource.name.Contains("Ivan"))
        {
            int upgradeLevel = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetPersistentResourceCount(upgradeResource.name);
            SceneSingleton<HiddenObjectTooltip>.Instance.Show(transform.position + Vector3.down * 2,
                title, upgradeResource.Sprite, upgradeLevel);
        }
        else
        {
            SceneSingleton<HiddenObjectTooltip>.Instance.Show(transform.position + Vector3.down * 2,
                title, upgradeResource.Sprite);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<HiddenObjectTooltip>.Instance.Hide();
    }

    private void OnEnable()
    {
        text = GetComponent<TextMeshProUGUI>();
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResources);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResources);
    }

    private void OnResources(ResourceValueEvent resourceValueEvent)
    {
        UpdateResources();
    }
        
    private void Start()
    {
        UpdateResources();
    }

    private void UpdateResources()
    {
        var count = 0;
        // A null resourceName also takes this branch, since only the empty string selects the
        // resource asset's name instead.
        if (resourceName != string.Empty)
            count = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetPersistentResourcesCount(resourceName);
        else
        {
            count = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetPersistentResourceCount(resource.name);
        }
        // Each upgrade level costs three units: with a count of 7 and level 2 the text becomes
        // 1/9.
        if (upgradeResource != null && subtractUpgrades)
        {
            count -= (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetPersistentResourceCount(upgradeResource.name)*3;
        }
        text.SetText(count+"/9");
    }
}
