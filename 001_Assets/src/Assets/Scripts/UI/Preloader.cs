/*
 * Loading-screen bar driven by SceneSwitcherEvent: Start resets and shows it, Progress fills the
 * first half from load progress, and FadeIn runs a timed fill of the second half, then hides the
 * bar and shows the text object. Init initialises the profile and hides the object before
 * subscribing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Preloader : ApplicationSingleton<Preloader>
{
    [SerializeField]
    private Image _progress;
    [SerializeField]
    private GameObject _text;

    protected override void Init()
    {
        CountryHeroesPlayerProfile.Initialize();
        gameObject.SetActive(false);
        SceneSingleton<EventManager>.Instance.AddEventListener<SceneSwitcherEvent>(OnSceneSwitcherEvent);
    }
    
    private void OnDestroy()
    {
        // Outside the editor, destroying this object kills the whole process.
        if (Application.isEditor)
        {
            return;
        }
        Process.GetCurrentProcess().Kill();
    }
    private void OnSceneSwitcherEvent(SceneSwitcherEvent sceneSwitcherEvent)
    {
        switch (sceneSwitcherEvent.EventSubtype)
        {
            case SceneSwitcherEventType.Start:
                _progress.fillAmount = 0f;
                gameObject.SetActive(true);
                break;
            case SceneSwitcherEventType.FadeIn:
                // A coroutine can only start on an active object, so the fill runs only after
                // Start has shown the bar.
                if (isActiveAndEnabled)
                {
                    StartCoroutine(FakeAnimation());
                }
                break;
            case SceneSwitcherEventType.Progress:
                if (sceneSwitcherEvent.Progress > _progress.fillAmount)
                {
                    // Load progress maps onto half the bar: progress 0.6 gives a fill of 0.3.
                    _progress.fillAmount = sceneSwitcherEvent.Progress*0.5f;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    private IEnumerator FakeAnimation()
    {
        _progress.fillAmount = 0.5f;
        var wait = new WaitForSecondsRealtime(0.1f);
        // Starting at 0.5 with 0.08 steps every 0.1 s of real time, seven steps reach 1, taking
        // about 0.7 s.
        while (_progress.fillAmount < 1)
        {
            yield return wait;
            _progress.fillAmount += 0.08f;
        }
        gameObject.SetActive(false);
        _text.SetActive(true);
    }
}
