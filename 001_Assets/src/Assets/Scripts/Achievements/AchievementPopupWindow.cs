/*
 * Slides a popup in whenever AchievementCounter reports an achievement, showing its localized name
 * and icon, holds it for delay seconds, then slides it back out. The header text is localized
 * once, in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Utils.Singleton;
using Belmera.Common.Localization;
using Profile;
using TMPro;

public class AchievementPopupWindow : MonoBehaviour
{
    [Header("Ключ локализации")]
    [SerializeField]
    private string msgKey;
    [SerializeField]
    private Image icon;

    [SerializeField]
    private TextMeshProUGUI msgText;
    [SerializeField]
    private TextMeshProUGUI header;

    [SerializeField]
    private Sprite[] sprites;

    private RectTransform rectTransform;

    [SerializeField]
    [Range(0.1f, 3f)]
    private float delay = 1f;

    [SerializeField]
    private float speed;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        AchievementCounter.AchievementCompleteHandler += OnAchievementCompleted;

        if (string.IsNullOrEmpty(msgKey) == false)
        {
            header.SetText(SceneSingleton<LocalizationManager>.Instance.GetString(msgKey));
        }

    }

    private void OnAchievementCompleted(Achievements achievement)
    {
        msgText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString(achievement.ToString()));
        // Enum values start at 1, so gooddeeds (19) uses sprites[18]; the array needs an entry for
        // every enum value.
        icon.sprite = sprites[(int)achievement - 1];

        // Stopping running coroutines first lets a second achievement restart the slide instead of
        // two coroutines moving the panel at the same time.
        StopAllCoroutines();
        StartCoroutine(Show());
    }

    private void OnDestroy()
    {
        AchievementCounter.AchievementCompleteHandler -= OnAchievementCompleted;
    }

    /// <summary>
    /// Moves right by speed units per second until x reaches -1. Time.deltaTime is scaled, so the
    /// slide stops while timeScale is 0, but the wait uses real time.
    /// </summary>
    private IEnumerator Show()
    {

        while (rectTransform.anchoredPosition.x < -1f)
        {
            rectTransform.anchoredPosition += Vector2.right * speed * Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSecondsRealtime(this.delay);
        StartCoroutine(Hide());
    }
    /// <summary>
    /// Moves back left until x is at or below -200.
    /// </summary>
    private IEnumerator Hide()
    {
        while (rectTransform.anchoredPosition.x > -200)
        {
            rectTransform.anchoredPosition -= Vector2.right * speed * Time.deltaTime;
            yield return null;
        }
    }
}
