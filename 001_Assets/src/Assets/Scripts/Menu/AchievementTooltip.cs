/*
 * Shows a tooltip next to an achievement icon with its localized title, its description and a
 * progress line such as 3/8. Show cancels any pending hide, builds the rich text, and reads the
 * progress counter from the active profile or from persistent resources, depending on the
 * achievement. It then positions the tooltip and activates it. The GetGold helpers count looting
 * levels that were finished with full gold. The tooltip starts hidden when the singleton
 * initialises, and Hide and ForceHide deactivate it.
 */
using System.Collections;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

public class AchievementTooltip : SceneSingleton<AchievementTooltip>
{
    [SerializeField] 
    private TextMeshProUGUI description;
    
    /// <summary>
    /// Holds a pending delayed hide. While it is set, Hide does nothing, and Show stops it.
    /// </summary>
    private Coroutine _hideCoroutine;

    protected override void Init()
    {
        gameObject.SetActive(false);
    }

    public void Show(Achievements achievement, GameObject obj)
    {
        string text = string.Empty;

        if (_hideCoroutine != null)
        {
            StopCoroutine(_hideCoroutine);
            _hideCoroutine = null;
        }
        
        // The enum name of the achievement is the localization key for the title; the description
        // uses the same name with _descr appended.
        text = $"<size=30><color=#0c4e07>{SceneSingleton<LocalizationManager>.Instance.GetString(achievement.ToString())}</color></size>";
        text += $"\n";
        text +=$"<color=#45240c>{SceneSingleton<LocalizationManager>.Instance.GetString($"{achievement.ToString()}_descr")}</color>";

        string add = string.Empty;

        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        
        // Progress line. It stays empty for any achievement not matched below, because add starts
        // empty.
        text += $"\n";
        int count;
        
        // Each branch pairs a counter with a fixed target; for example, a chapter 3 count of 5 is
        // shown as 5/8.
        if (achievement == Achievements.UI_achiv_gizborn)
        {
            count = profile.AttackGizbornCount;
            
            add = count.ToString() + "/10";
        }
        if (achievement == Achievements.UI_achiv_chapter1)
        {
            count = profile.GetChapterResultThreeStars(1);
            
            add = count.ToString() + "/3";
        }
        if (achievement == Achievements.UI_achiv_chapter2)
        {
            count = profile.GetChapterResultThreeStars(2);
            
            add = count.ToString() + "/4";
        }
        if (achievement == Achievements.UI_achiv_chapter3)
        {
            count = profile.GetChapterResultThreeStars(3);
            
            add = count.ToString() + "/8";
        }
        if (achievement == Achievements.UI_achiv_chapter4)
        {
            count = profile.GetChapterResultThreeStars(4);
            
            add = count.ToString() + "/8";
        }
        if (achievement == Achievements.UI_achiv_chapter5)
        {
            count = profile.GetChapterResultThreeStars(5);
            
            add = count.ToString() + "/9";
        }
        if (achievement == Achievements.UI_achiv_chapter6)
        {
            count = profile.GetChapterResultThreeStars(6);
            
            add = count.ToString() + "/7";
        }
        if (achievement == Achievements.UI_achiv_chapter7)
        {
            count = profile.GetChapterResultThreeStars(7);
            
            add = count.ToString() + "/4";
        }
        if (achievement == Achievements.UI_achiv_looting1)
        {
            // Single-step achievements show 1/1 once complete and 0/1 before that.
            count = profile.IsAchievementComplete(Achievements.UI_achiv_looting1) ? 1 : 0;
            add = count.ToString() + "/1";
        }
        if (achievement == Achievements.UI_achiv_looting5)
        {
            count = GetGold5();
            add = count.ToString() + "/5";
        }
        if (achievement == Achievements.UI_achiv_looting9)
        {
            count = GetGold9();
            add = count.ToString() + "/9";
        }
        if (achievement == Achievements.UI_achiv_looting12)
        {
            count = GetGold12();
            add = count.ToString() + "/12";
        }
        if (achievement == Achievements.UI_achiv_gooddeeds)
        {
            count = profile.IsAchievementComplete(Achievements.UI_achiv_gooddeeds) ? 1 : 0;
            add = count.ToString() + "/1";
        }
        if (achievement == Achievements.UI_achiv_hob)
        {
            string max = "129";

            // Counted from the persistent resource named HOB against a total of 129.
            count = ResourceMarket.GetPersistentResources("HOB");
            add = count.ToString() + "/" + max;
        }
        
        text += $"<color=#45240c>{add}</color>";
        
        description.text = text;

        // Placed 1.5 units above and 1 unit to the right of the hovered object.
        gameObject.transform.position = obj.transform.position + Vector3.up * 1.5f + Vector3.right;
        
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks level_looting_1 to level_looting_9 and counts those whose Gold equals exactly 100,
    /// returning early at 5. So seven such levels still yield 5, and the progress line never reads
    /// past 5/5.
    /// </summary>
    private int GetGold5()
    {
        var count = 0;
            
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var levelResult = profile.GetLevelResult("level_looting_1");

        for (int i = 1; i <= 9; i++)
        {
            var levelConfigName = "level_looting_";
            levelConfigName += i.ToString();
            
            levelResult = profile.GetLevelResult(levelConfigName);

            if (levelResult.Gold == 100)
            {
                count++;

                if (count == 5)
                    return count;
            }
        }

        return count;
    }    
    
    /// <summary>
    /// Same scan with a cap of 9. Since only nine levels are checked, it reaches 9 only if every
    /// one of them has exactly 100 gold.
    /// </summary>
    private int GetGold9()
    {
        var count = 0;
            
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var levelResult = profile.GetLevelResult("level_looting_1");

        for (int i = 1; i <= 9; i++)
        {
            var levelConfigName = "level_looting_";
            levelConfigName += i.ToString();
            
            levelResult = profile.GetLevelResult(levelConfigName);

            if (levelResult.Gold == 100)
            {
                count++;

                if (count == 9)
                    return count;
            }
        }

        return count;
    } 
    
    /// <summary>
    /// Counts levels 1 to 9 with exactly 100 gold plus levels 10 to 12 with exactly 200 gold, with
    /// no early stop; for example, eight and two give 10/12.
    /// </summary>
    private int GetGold12()
    {
        var count = 0;
            
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var levelResult = profile.GetLevelResult("level_looting_1");

        for (int i = 1; i <= 9; i++)
        {
            var levelConfigName = "level_looting_";
            levelConfigName += i.ToString();

            levelResult = profile.GetLevelResult(levelConfigName);

            if (levelResult.Gold == 100)
                count++;
        }
        
        for (int i = 10; i <= 12; i++)
        {
            var levelConfigName = "level_looting_";
            levelConfigName += i.ToString();

            levelResult = profile.GetLevelResult(levelConfigName);

            if (levelResult.Gold == 200)
                count++;
        }

        return count;
    }

    /// <summary>
    /// Deactivates immediately, regardless of any pending delayed hide.
    /// </summary>
    internal void ForceHide()
    {
        gameObject.SetActive(false);
    }
    
    public void Hide()
    {
        if (_hideCoroutine != null)
            return;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the handle before calling Hide; otherwise the early return in Hide would keep the
    /// tooltip visible.
    /// </summary>
    private IEnumerator DelayedHide(float delay)
    {
        yield return new WaitForSeconds(delay);

        _hideCoroutine = null;
        Hide();
    }
    
}
