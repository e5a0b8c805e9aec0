/*
 * Map button for one level scene. It shows the level tooltip while hovered and sets up the
 * hidden-object icon from the level config on start. On a level unlock event it updates whether it
 * can be clicked, and picks its star sprite from the active profile's result for its scene.
 */
using Level;
using Map;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelButton : Map.LevelCheck, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private SceneField levelScene;

    [SerializeField]
    private Sprite _stars0Sprite;
    [SerializeField]
    private Sprite _stars1Sprite;
    [SerializeField]
    private Sprite _stars2Sprite;
    [SerializeField]
    private Sprite _stars3Sprite;

    [SerializeField] 
    private CountryHeroesLevelConfig levelConfig;

    private LevelButtonTooltip levelButtonTooltip;

    public string LevelScene => levelScene;

    private void Start()
    {
        // The pointer handlers rely on this lookup finding a LevelButtonTooltip in the scene.
        levelButtonTooltip = FindObjectOfType<LevelButtonTooltip>();

        var iconHob = GetComponentInChildren<HiddenObjectIcon>(true);
        
        // Skipped when the button has no icon child or its level has no hidden-object resource.
        if (iconHob == null || levelConfig.HobResource == null) return;
        
        iconHob.CheckHobsCount(levelConfig.HobResource, 3, levelConfig.NumForHobs);
    }

    public CountryHeroesLevelConfig LevelConfig
    {
        get { return levelConfig; }
        set { levelConfig = value; }
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
       levelButtonTooltip.Show(LevelConfig,gameObject, LevelScene);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        levelButtonTooltip.Hide();
    }


    protected override void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
    {
        // A button without a scene is disabled even while inactive, because this runs before the
        // early return below.
        if (levelScene == string.Empty)
            Button.interactable = false;

        if (!isActiveAndEnabled)
            return;

        base.OnLevelUnlock(levelUnlockEvent);
        
        if (ActiveAfterLevel == levelScene) 
            Button.interactable = true;
        
        var levelResult = SceneSingleton<ProfileManager>
            .Instance
            .GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetLevelResult(levelScene);

        if (!levelResult.Complete)
            return;

        var image = GetComponent<Image>();

        // Chooses the sprite by star count; for example, 2 stars give _stars2Sprite and anything
        // above 2 gives the three-star sprite. Incomplete levels returned above and keep their
        // current sprite.
        if (levelResult.StarsCount > 2)
            image.sprite = _stars3Sprite;
        else if (levelResult.StarsCount > 1)
            image.sprite = _stars2Sprite;
        else if (levelResult.StarsCount > 0)
            image.sprite = _stars1Sprite;
        else
            image.sprite = _stars0Sprite;
    }
}
