/*
 * Runs the startup splash sequence and then switches to the next scene. Awake initializes the
 * player profile type, re-activates the active profile by its player name, sets the window title
 * and may turn cheats on. Start reads splash entries from a semicolon-separated config file into a
 * queue. One coroutine loads every queued image as a sprite, and a second one dequeues each splash
 * and fades it in and out. A click stops the running coroutine, fades out and restarts loading
 * from what is left in the queue, so the splash on screen is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DG.Tweening;
using Belmera.Common;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Profile;
using UnityEngine;
using UnityEngine.UI;

public class SplashManager : MonoBehaviour
{
    private class SplashImage
    {
        public string ImageName;
        public float Duration;
        public Sprite Image;
        public bool Stretch;
    }

    [SerializeField] private Image _logo;
    [SerializeField] private SceneField sceneLoaderNextSplash;
    private Queue<SplashImage> _splashes;
    private Coroutine _splashCoroutine;
    /// <summary>
    /// False while a skip fade is running, so extra clicks during those 0.2 seconds are ignored.
    /// </summary>
    private bool _canSkip;

    private void Awake()
    {
        _canSkip = true;
        
        CountryHeroesPlayerProfile.Initialize();
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        
        ScreensizeManager.SetWindowTitle(SceneSingleton<LocalizationManager>.Instance.GetString("application_name"));

        // Cheats turn on if a marker file merely exists in streaming assets; its contents are not
        // read.
        if (File.Exists(Path.Combine(Application.streamingAssetsPath, "SamIsADirtyCheater")))
        {
            Cheats.Enabled = true;
        }
    }

    private void Start()
    {
        _splashes = new Queue<SplashImage>();
        foreach (string splashLine in File.ReadAllLines(Path.Combine(Path.Combine(Application.streamingAssetsPath, "Splash"), "config.csv")))
        {
            // Empty lines and lines starting with # are skipped.
            if (splashLine.Length == 0 || splashLine[0] == '#')
            {
                continue;
            }
            
            // Each line holds name;duration;stretch. For example, logo.png;2.5;true gives a
            // stretched splash held for 2.5 seconds. The duration is parsed with the invariant
            // culture, so the decimal separator is always a dot.
            string[] splashData = splashLine.Split(';');
            SplashImage splash = new SplashImage
            {
                ImageName = splashData[0],
                Duration = float.Parse(splashData[1], CultureInfo.InvariantCulture),
                Stretch =  bool.Parse(splashData[2]),
            };
            _splashes.Enqueue(splash);
        }

        _splashCoroutine = StartCoroutine(LoadSplashes(_splashes));
        
        ScreensizeManager.SetWindowTitle(SceneSingleton<LocalizationManager>.Instance.GetString("application_name"));
    }

    private IEnumerator LoadSplashes(IEnumerable<SplashImage> splashes)
    {
        // Looping over the queue does not dequeue anything, so after a skip every remaining entry
        // is read from disk again.
        foreach (SplashImage splash in splashes)
        {
            WWW localFile = new WWW("file://" + Path.Combine(Application.streamingAssetsPath, "Splash/" + splash.ImageName));
            yield return localFile;

            Texture texture = localFile.texture;
            splash.Image = Sprite.Create(texture as Texture2D,
                new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            localFile.Dispose();
        }
        _splashCoroutine = StartCoroutine(ShowNextSplash());
    }

    public void ClickSplash()
    {
        if (!_canSkip)
        {
            return;
        }
        _canSkip = false;
        StopCoroutine(_splashCoroutine);
        StartCoroutine(ShowNextSplashClick());
    }

    private IEnumerator ShowNextSplashClick()
    {
        _logo.DOFade(0, 0.2f);
        yield return new WaitForSecondsRealtime(0.2f);
        // The splash shown at click time was already dequeued, so restarting moves on to the next
        // one. If the queue is empty, the scene switch follows at once.
        _splashCoroutine = StartCoroutine(LoadSplashes(_splashes));
        _canSkip = true;
    }

    private IEnumerator ShowNextSplash()
    {
        while (_splashes.Count > 0)
        {
            SplashImage splash = _splashes.Dequeue();
            _logo.sprite = splash.Image;

            // A stretched splash fills this object's rect; otherwise the image keeps its native
            // pixel size.
            if (splash.Stretch)
            {
                _logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (transform as RectTransform).rect.width);
                _logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (transform as RectTransform).rect.height);
            }
            else
            {
                _logo.SetNativeSize();
            }
            
            _logo.color = Color.white;    

            // Each splash fades to opaque over 0.5 s, holds for its Duration, then fades out over
            // 0.5 s. A 1 s gap follows, and all waits use real time.
            _logo.DOFade(1, 0.5f);
            yield return new WaitForSecondsRealtime(splash.Duration);
            _logo.DOFade(0, 0.5f);
            yield return new WaitForSecondsRealtime(1.0f);
        }

        ScreensizeManager.SetWindowTitle(SceneSingleton<LocalizationManager>.Instance.GetString("application_name"));
        SceneSingleton<SceneSwitcher>.Instance.SwitchScene(sceneLoaderNextSplash);
    }
}
