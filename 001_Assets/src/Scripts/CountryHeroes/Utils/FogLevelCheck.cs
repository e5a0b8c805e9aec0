/*
 * Shows or hides this object based on whether the level named by _activeAfterLevel is complete in
 * the active profile. Blockers stay visible until that level is complete, while content appears
 * only once it is complete.
 */
using Map;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

public class FogLevelCheck : MonoBehaviour
{
    [SerializeField] private string _activeAfterLevel;

    [Header("Is blocker or content")] [SerializeField]
    private bool isBlocker;

    [SerializeField] private bool reversCollect;

    private void Awake()
    {
        CountryHeroesPlayerProfile.Initialize();
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the listener alive while the
        // object is inactive, which is what lets a hidden object reappear.
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
    }

    private void Start()
    {
        // Evaluates once at Start so the initial visibility matches the profile before any unlock
        // event arrives.
        OnLevelUnlock();
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
    }

    protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
    {
        bool levelComplete = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetLevelResult(_activeAfterLevel).Complete;

        gameObject.SetActive(
            (isBlocker && !levelComplete) ||
            (!isBlocker && levelComplete));
    }
}
