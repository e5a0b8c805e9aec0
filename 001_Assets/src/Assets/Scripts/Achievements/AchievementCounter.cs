/*
 * Turns gameplay signals into achievements saved on the active player profile. Start caches the
 * profile and level config and subscribes to task events, level events, good-deeds, hidden-object
 * finds and level completion; OnDestroy removes the same subscriptions. Every check goes through
 * CompleteAchievement(Achievements), which skips achievements the profile already holds, raises
 * AchievementCompleteHandler, then records the key in the profile and in a queue. When a level
 * completes, that queue of newly earned keys and the star count are handed to
 * AchievementWindowsController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Belmera.Game.TaskManagement;
using Belmera.Game.Resources;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine.SceneManagement;
using Belmera.Common.Profiles;

using UnityEngine.Events;
using System.Linq;

using Profile;
using Level;
using GoodDeeds;

/// <summary>
/// Chapter 1 to 3 are set explicitly and the rest count on from there, so chapter4 is 4 and
/// gooddeeds is 19. The numbers serve as 1-based indexes into AchievementPopupWindow.sprites, and
/// the names from ToString serve as profile and localization keys, so reordering or renaming
/// entries changes both.
/// </summary>
public enum Achievements: int
{
    UI_achiv_chapter1 = 1,
    UI_achiv_chapter2 = 2,
    UI_achiv_chapter3 = 3,
    UI_achiv_chapter4,
    UI_achiv_chapter5,
    UI_achiv_chapter6,
    UI_achiv_chapter7,
    UI_achiv_looting1,
    UI_achiv_looting5,
    UI_achiv_looting9,
    UI_achiv_looting12,
    UI_achiv_tovio,
    UI_achiv_tucuterro,
    UI_achiv_coyry,
    UI_achiv_khmeleva,
    UI_achiv_gizborn,
    UI_achiv_wasp,
    UI_achiv_hob,
    UI_achiv_gooddeeds
}
public class AchievementCounter : MonoBehaviour
{
    /// <summary>
    /// Raised once for each achievement that was not already complete, before it is written to the
    /// profile; AchievementPopupWindow listens to it.
    /// </summary>
    public static event Action<Achievements> AchievementCompleteHandler;
    [SerializeField]
    private List<Task> gizbornTasks;
    /// <summary>
    /// Keys earned since Start, in completion order. The same queue object goes to the windows
    /// controller, which dequeues from it.
    /// </summary>
    private Queue<string> completedAchievements;

    private CountryHeroesPlayerProfile profile;
    private CountryHeroesLevelConfig levelConfig;

    private int cesarUsedCounter;
    private int leverUsedLvl13;
    private int leverUsedLvl10;

    void Start()
    {
        profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        // The ?. and the as cast both leave levelConfig null when there is no Level instance or
        // its config is of another type.
        levelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance?.LevelConfig as CountryHeroesLevelConfig;

        completedAchievements = new Queue<string>();

        // Each listener added here is removed in OnDestroy; keep the two lists matched.
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
        GoodDeeds.GoodDeeds.FullGoodHandler += OnGoodDeeds;

        HiddenObject.HiddenObjectFoundHandler += OnObjectFound;
        CountryHeroesLevel.LevelCompletedHandler += OnLevelCompleted;
    }

    private void OnGoodDeeds()
    {
        this.CompleteAchievement(Achievements.UI_achiv_gooddeeds);
    }

    private void OnLevelEvent(LevelEvent levelEvent)
    {
        string lvl = levelConfig.LevelNum;
    }

    /// <summary>
    /// The profile is fetched again so the checks read the currently active one. In Bonuses mode
    /// the reported stars are forced to 3.
    /// </summary>
    private void OnLevelCompleted(int starsCount)
    {
        profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        if (profile.GameMode == GameMode.Bonuses)
            starsCount = 3;

        var gameMode = profile.GameMode;
        string lvl = levelConfig.LevelNum;
        string currentScene = SceneManager.GetActiveScene().name;

        bool isBonus = levelConfig.IsBonus;

        // Each chapter unlocks only when its count of three-star levels equals an exact number,
        // for example 3 for chapter 1 and 8 for chapters 3 and 4; a larger count does not match.
        if (profile.GetChapterResultThreeStars(1) == 3)
        {
            this.CompleteAchievement(Achievements.UI_achiv_chapter1);
        }

        if (profile.GetChapterResultThreeStars(2) == 4)
        {
            this.CompleteAchievement(Achievements.UI_achiv_chapter2);
        }

        if (profile.GetChapterResultThreeStars(3) == 8)
        {
            this.CompleteAchievement(Achievements.UI_achiv_chapter3);
        }

        if (profile.GetChapterResultThreeStars(4) == 8)
        {
            this.CompleteAchievement(Achievements.UI_achiv_chapter4);
        }

        if (profile.GetChapterResultThreeStars(5) == 9)
        {
            this.CompleteAchievement(Achievements.UI_achiv_chapter5);
        }

        if (profile.GetChapterResultThreeStars(6) == 7)
        {
            this.CompleteAchievement(Achievements.UI_achiv_chapter6);
        }

        if (profile.GetChapterResultThreeStars(7) == 4)
        {
            this.CompleteAchievement(Achievements.UI_achiv_chapter7);
        }

        CheckLootingLevels();

        var currentLevelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
        float lvlComplTime = SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;

        // Sets the active profile again under its own player name, after every achievement for
        // this level has been recorded.
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);

        var achievementWindowsController = FindObjectOfType<AchievementWindowsController>();
        // FindObjectOfType requires an AchievementWindowsController in the scene. The queue is
        // passed as the same object, not a copy.
        achievementWindowsController.ShowAchievements(this.completedAchievements, starsCount);
    }

    /// <summary>
    /// One counter spans both loops. Levels 1 to 9 count when their gold is exactly 100; levels 10
    /// to 12 add to the same counter when their gold is exactly 200. With all nine early levels and
    /// two later ones full, the counter is 11: looting9 fires but looting12 does not. looting5
    /// needs exactly 5 after the first loop.
    /// </summary>
    private void CheckLootingLevels()
    {
        int counter = 0;
        if (profile.GetLevelResult("level_looting_1").Gold == 100)
        {
            this.CompleteAchievement(Achievements.UI_achiv_looting1);
        }

        for (var i = 1; i <= 9; i++)
        {
            string key = "level_looting_" + i;
            if (profile.GetLevelResult(key).Gold == 100)
                counter++;
        }
        if (counter == 5)
        {
            this.CompleteAchievement(Achievements.UI_achiv_looting5);
        }
        if (counter == 9)
        {
            this.CompleteAchievement(Achievements.UI_achiv_looting9);
        }

        for (var i = 10; i <= 12; i++)
        {
            string key = "level_looting_" + i;
            if (profile.GetLevelResult(key).Gold == 200)
                counter++;
        }
        if (counter == 12)
        {
            this.CompleteAchievement(Achievements.UI_achiv_looting12);
        }

        Debug.Log("Full looting levels: " + counter);
    }

    /// <summary>
    /// The found resource is not read; the achievement fires when the persistent HOB count equals
    /// exactly 129.
    /// </summary>
    void OnObjectFound(Resource res)
    {
        int hobs = ResourceMarket.GetPersistentResources("HOB");

        Debug.Log("Hobs count: " + hobs);
        if (hobs == 129)
        {
            this.CompleteAchievement(Achievements.UI_achiv_hob);
        }
    }

    /// <summary>
    /// Only Completed events count. The counter lives on the profile, so it carries across levels,
    /// and the achievement fires when it reaches exactly 10.
    /// </summary>
    private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
    {
        if (taskInQueueEvent.EventSubtype != TaskManagerEventType.Completed)
            return;

        if (gizbornTasks.Contains(taskInQueueEvent.Target.Task))
        {
            profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
            profile.AttackGizbornCount++;

            if (profile.AttackGizbornCount == 10)
            {
                this.CompleteAchievement(Achievements.UI_achiv_gizborn);
            }
            
            Debug.Log("Gizborn tasks = " + profile.AttackGizbornCount);
        }
    }

    /// <summary>
    /// The enum name is the profile key, so a completed achievement is never raised or queued
    /// twice.
    /// </summary>
    private void CompleteAchievement(Achievements achieve)
    {
        string key = achieve.ToString();
        if (profile.IsAchievementComplete(key))
            return;

        AchievementCompleteHandler?.Invoke(achieve);
        this.CompleteAchievement(key);
    }

    /// <summary>
    /// Records without checking for duplicates; the enum overload does that check before calling
    /// here.
    /// </summary>
    private void CompleteAchievement(string key)
    {
        profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        this.completedAchievements.Enqueue(key);
        profile.CompleteAchievement(key);
        Debug.Log($"Achievement {key} completed!");
    }

    /// <summary>
    /// The ?. skips removing listeners when no EventManager instance is left, as can happen during
    /// scene teardown.
    /// </summary>
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);

        HiddenObject.HiddenObjectFoundHandler -= OnObjectFound;

        CountryHeroesLevel.LevelCompletedHandler -= OnLevelCompleted;
        GoodDeeds.GoodDeeds.FullGoodHandler -= OnGoodDeeds;
    }
}
