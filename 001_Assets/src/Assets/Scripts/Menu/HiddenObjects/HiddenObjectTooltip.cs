/*
 * Shows a tooltip for a hidden object at a given position, in one of two forms. The overload that
 * takes a level fills the item, bonus, head and frame icons and a level line out of 3. The
 * overload without a level hides the item, bonus and frame icons, shows only the head icon and
 * uses the alternative description.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjectTooltip : SceneSingleton<HiddenObjectTooltip>
{
    [SerializeField] 
    private Sprite[] frames;
    
    [SerializeField] 
    private TextMeshProUGUI title;
    [SerializeField] 
    private TextMeshProUGUI description;
    [SerializeField] 
    private TextMeshProUGUI bonusLevel;
    
    [SerializeField] 
    private Image itemIcon;
    [SerializeField] 
    private Image bonusIcon;
    [SerializeField] 
    private Image headIcon;
    [SerializeField] 
    private Image frameIcon;

    /// <summary>
    /// Starts hidden and pre-fills the default description.
    /// </summary>
    protected override void Init()
    {
        gameObject.SetActive(false);
        
        description.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_meta_description"));
    }

    public void Show(Vector3 position, string text, Sprite[] icons, int lvl)
    {
        title.SetText(text);

        transform.position = position;

        itemIcon.gameObject.SetActive(true);
        frameIcon.gameObject.SetActive(true);
        bonusIcon.gameObject.SetActive(true);
    
        description.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_meta_description"));

        // Expects at least three icons, in the order item, bonus, head. frames needs lvl + 1
        // entries, for example four for lvl 3.
        itemIcon.sprite = icons[0];
        bonusIcon.sprite = icons[1];
        headIcon.sprite = icons[2];
        frameIcon.sprite = frames[lvl];
        
        bonusLevel.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_current_level") + " " + lvl + "/3");

        gameObject.SetActive(true);
    }   
    
    public void Show(Vector3 position, string text, Sprite[] icons)
    {
        title.SetText(text);

        transform.position = position;

        itemIcon.gameObject.SetActive(false);

        // In this form the head sprite comes from icons[1], so two icons are enough.
        headIcon.sprite = icons[1];
        frameIcon.gameObject.SetActive(false);
        bonusIcon.gameObject.SetActive(false);
    
        description.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_meta_description_none"));

        bonusLevel.SetText("");

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
