/*
 * Works out the stars for the finished level from its time thresholds and updates the saved result
 * for the active scene: chapter, completion, best star count and, in looting levels, best gold,
 * banking any gold gain into Persistent_Gold. It then sets the active profile again and returns
 * the stars.
 */
using Level;
using Profile;
using Sylvan;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

using UnityEngine.SceneManagement;
using Level.Bonuses;
using Belmera.Game.Resources;

public class LevelResultCalculator
{
    public static int CalculateStarsCount()
    {
        CountryHeroesLevelConfig config = (CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
        var profile = Belmera.Utils.Singleton.SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.CountryHeroesPlayerProfile>();

        // In Bonuses mode the time is float.MaxValue, so every threshold is exceeded; the result
        // is set back to 3 below.
        float currentTime = (profile.GameMode == GameMode.Bonuses) ? float.MaxValue : SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;

        // Starts at 3 and loses one for each threshold the time exceeds. With thresholds 60, 90
        // and 120 and a time of 100, two are exceeded and 1 star remains; at 130 none remain.
        int starsCnt = 3;
        if (currentTime > config.ThreeStarsTime)
        {
            --starsCnt;
        }
        if (currentTime > config.TwoStarsTime)
        {
            --starsCnt;
        }
        if (currentTime > config.OneStarTime)
        {
            --starsCnt;
        }

        if (profile.GameMode == GameMode.Bonuses)
        {
            starsCnt = 3;
        }

        // The level result is keyed by the active scene's name.
        LevelResult result =
            Belmera.Utils.Singleton.SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                                                                 .GetLevelResult(SceneManager.GetActiveScene().name);
        result.Chapter = config.Chapter;
        result.Complete = true;

        if (starsCnt == 5)
            GiveExtraStars();

        // Keeps the best star count; a worse run never lowers it.
        if (result.StarsCount < starsCnt)
            result.StarsCount = starsCnt;

        // Gold is banked only when this run beats the stored best. With 40 stored and 100 now,
        // Persistent_Gold grows by 60 (the gain is clamped to 0 through 1000) and 100 becomes the
        // stored best; replaying for 100 adds nothing.
        if (config.LevelType == LevelTypes.looting)
        {
            int savedGold = ResourceMarket.GetResourceInGame("Gold");
            if (result.Gold < savedGold)
            {
                
                int persistentGold = ResourceMarket.GetPersistentResource("Persistent_Gold");

                int sum = Mathf.Clamp(savedGold - result.Gold, 0, 1000) + persistentGold;
                ResourceMarket.SavePersistentResource("Persistent_Gold", sum);

                result.Gold = savedGold;
            }
        }

        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);

        return starsCnt;
    }

    private static void GiveMoney(int count)
    {
        CountryHeroesPlayerProfile profile = Belmera.Utils.Singleton.SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        float curCount = profile.GetPersistentResourceCount("Stars");
        profile.SavePersistentResourceCount("Stars", curCount + count);
        if (Belmera.Common.Cheats.Enabled)
            Debug.LogError(string.Format("U get {0} money!", count));
    }

    /// <summary>
    /// Adds one to the profile's ExtraStars count, logging only when cheats are enabled.
    /// </summary>
    private static void GiveExtraStars()
    {
        CountryHeroesPlayerProfile profile = Belmera.Utils.Singleton.SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        float curCount = profile.GetPersistentResourceCount("ExtraStars");
        profile.SavePersistentResourceCount("ExtraStars", curCount + 1);
        if (Belmera.Common.Cheats.Enabled)
            Debug.LogError(string.Format("U get {0} ExtraStars!", 1));
    }
}
