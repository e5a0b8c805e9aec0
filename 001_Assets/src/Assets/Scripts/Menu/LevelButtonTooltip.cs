/*
 * Hover tooltip for map level buttons. Show fills in the level name, the setting, the player's
 * score, the developer score, and either the hidden-object count or the gold found, then places
 * itself above the button. Hide only schedules deactivation after half a second, and a Show in the
 * meantime cancels it, so moving between buttons keeps the tooltip up.
 */
using System.Collections;
using Level;
using Map;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

public class LevelButtonTooltip:MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI lvlName;
    [SerializeField]
    private TextMeshProUGUI setting;
    [SerializeField]
    private TextMeshProUGUI score;
    [SerializeField]
    private TextMeshProUGUI devScore;
    [SerializeField]
    private TextMeshProUGUI hobs;

    private Coroutine _hideCoroutine;

    /// <summary>
    /// The parameter gameObject is the hovered button and shadows the component property, so
    /// base.gameObject is used for the tooltip itself.
    /// </summary>
    internal void Show(CountryHeroesLevelConfig levelConfig, GameObject gameObject, string sceneName)
    {
        base.gameObject.SetActive(true);

        if (_hideCoroutine != null)
        {
            StopCoroutine(_hideCoroutine);
            _hideCoroutine = null;
        }
        
        lvlName.text = SceneSingleton<LocalizationManager>.Instance.GetString(levelConfig.LevelType.ToString());
        lvlName.text += " " + levelConfig.LevelNum;
        
        setting.text = SceneSingleton<LocalizationManager>.Instance.GetString(levelConfig.SettingType.ToString());

        score.text = SceneSingleton<LocalizationManager>.Instance.GetString("UI_your_score");

        var levelResult = SceneSingleton<ProfileManager>
            .Instance
            .GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetLevelResult(sceneName);
        
        score.text += " " + levelResult.Score;
        
        devScore.text = SceneSingleton<LocalizationManager>.Instance.GetString("UI_developer_score");

        devScore.text += " " + levelConfig.BestScore;

        transform.position = gameObject.transform.position + Vector3.up * 1.65f;

        if (levelConfig.HobResource != null)
        {
            hobs.text = SceneSingleton<LocalizationManager>.Instance.GetString("UI_hob_found");
            // Reads the persistent resource whose name is the hob resource name plus the level's
            // NumForHobs; for example, name X and number 5 read X5.
            hobs.text += " " + ResourceMarket.GetPersistentResources(levelConfig.HobResource.name + levelConfig.NumForHobs) + "/3";
        }
        else
        {
            hobs.text = SceneSingleton<LocalizationManager>.Instance.GetString("UI_gold_found");
            hobs.text += " " + levelResult.Gold +"/" + levelConfig.GoldOnLevel;
        }
        

        base.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (_hideCoroutine != null)
            return;

        // StartCoroutine cannot run on an inactive object, and an inactive tooltip has nothing to
        // hide.
        if (!gameObject.activeSelf)
            return;
        
        _hideCoroutine = StartCoroutine(DelayedHide(0.5f));
    }
    
    IEnumerator DelayedHide(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Cleared before deactivation so the next Hide can schedule again.
        _hideCoroutine = null;

        gameObject.SetActive(false);
    }

    void OnDisable()
    {
    }
}
