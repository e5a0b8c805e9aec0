/*
 * Achievement window built on Window. Show(string) and Close both raise the static CloseHandler,
 * which AchievementWindowsController uses to move on to the next queued key, and Show() also plays
 * the Animator's Show state.
 */
using UnityEngine;
using System;
using TMPro;

using Belmera.Utils.Singleton;
using Belmera.Common.Localization;

[RequireComponent(typeof(Animator))]
public class AchievementWindow : Window
{
    public static Action CloseHandler;

    [SerializeField]
    private TextMeshProUGUI title;

    public void Show(string achievementKey)
    {
        CloseHandler?.Invoke();
    }

    public override void Show()
    {
        base.Show();

        var animator = gameObject.GetComponent<Animator>();
        if (animator)
            animator.Play("Show");
    }

    public override void Close()
    {
        CloseHandler?.Invoke();
        base.Close();
    }
}
