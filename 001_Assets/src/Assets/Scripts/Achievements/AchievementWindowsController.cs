/*
 * Shows the achievements earned in a level one by one. It takes AchievementCounter's queue,
 * subscribes NextWindow to AchievementWindow.CloseHandler, and on each call either shows the next
 * key or, once the queue is empty, opens the WinMenu, unsubscribes and closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Level;
using Belmera.Game.TaskManagement;
using Belmera.Game.Resources;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine.SceneManagement;
using Belmera.Common.Profiles;

using UnityEngine.Events;

using Profile;
using Level.Bonuses;

public class AchievementWindowsController : MonoBehaviour
{
    [SerializeField]
    private AchievementWindow window;

    /// <summary>
    /// The same queue object that AchievementCounter fills; dequeuing here empties it there too.
    /// </summary>
    private Queue<string> achievements;
    private int starsCount;

    public void ShowAchievements(Queue<string> achievements, int starsCount)
    {
        this.achievements = achievements;
        this.starsCount = starsCount;
        // Subscribed on each call and removed when the queue runs out or on destroy.
        AchievementWindow.CloseHandler += NextWindow;
        foreach (var achiv in achievements)
        {
            Debug.LogError(achiv);
        }

        NextWindow();
    }

    public void NextWindow()
    {
        if (achievements.Count > 0)
        {
            window.Show(achievements.Dequeue());
        }
        else
        {
            // The ?. skips the menu when the scene has no WinMenu.
            FindObjectOfType<WinMenu>()?.Show();
            // The handler is removed before window.Close, because Close raises CloseHandler and
            // would otherwise call NextWindow again.
            AchievementWindow.CloseHandler -= NextWindow;
            window.Close();
        }
    }

    private void OnDestroy()
    {
        AchievementWindow.CloseHandler -= NextWindow;
    }
}
