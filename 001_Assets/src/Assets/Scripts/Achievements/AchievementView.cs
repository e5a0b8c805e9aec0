/*
 * Icon for one achievement: hovering shows the shared tooltip for it, leaving hides the tooltip,
 * and the locked sprite is swapped for unlockedSprite when the profile already has the
 * achievement.
 */
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AchievementView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Achievements achievement;
    [SerializeField]
    private Sprite unlockedSprite;

    public Achievements Achievement => achievement;

    public void OnPointerEnter(PointerEventData eventData)
    {
        SceneSingleton<AchievementTooltip>.Instance.Show(Achievement, gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<AchievementTooltip>.Instance.ForceHide();
    }

    /// <summary>
    /// Runs on every activation, so reopening the panel picks up achievements earned since. It only
    /// ever switches to the unlocked sprite, never back.
    /// </summary>
    private void OnEnable()
    {
        var _profile = Belmera.Utils.Singleton.SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.CountryHeroesPlayerProfile>();
        if (_profile.IsAchievementComplete(Achievement.ToString()))
            GetComponent<Image>().sprite = unlockedSprite;
    }

    void Start()
    {
        
    }
}
