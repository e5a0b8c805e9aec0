/*
 * Persistent player profile holding level results, named resource counts, consumed stars, game
 * mode, achievement names and a counter. A static Initialize, run at load, points ProfileManager
 * at a per-platform folder and makes sure an active profile of this type exists. Level results are
 * created on their first lookup by name. They can be filtered by completion, stars, chapter or a
 * "bonus" substring. Resources are stored by name and updated in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Level.Bonuses;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using UnityEngine;

namespace  Profile {
    [Serializable]
    public class CountryHeroesPlayerProfile : PlayerProfile {
        /// <summary>
        /// Last folder of the profile path, which keeps this title's profiles separate.
        /// </summary>
        private const            string                postfix = "CE";

        private int                            _starsConsumed;        
        private int                            _gameMode;   

        private List<LevelResult>              _levelResults;        

        private List<PeristentResource>        _peristentResources;        
        
        private List<string>                   _achievements;

        private int _attackGizbornCount;

        /// <summary>
        /// Static guard so that repeated calls set up the profile path only once per run.
        /// </summary>
        private static bool _initialized;
                
        [RuntimeInitializeOnLoadMethod]
        public static void Initialize()
        {
            if (_initialized) return;

            // The default path sits under the user's application-data folder, nested through
            // vendor and title folders and ending with the postfix.
            String directoryPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), 
                Path.Combine("DalvetraEntertainment", 
                    Path.Combine("TaldaRex", 
                        Path.Combine("Robin Hood Hail to the King", postfix))));       
            // The macOS player and editor use Library/Application Support in the personal folder,
            // with the same nested folders.
            if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                directoryPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library", 
                    "Application Support", 
                    "DalvetraEntertainment", 
                    "TaldaRex", 
                    "Robin Hood Hail to the King", postfix);
            }
            Debug.Log(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            Debug.Log(Environment.GetFolderPath(Environment.SpecialFolder.Resources));
            // Assigned before the active profile is looked up or set below.
            ProfileManager.ProfilesPath = directoryPath;
            
            
            if (ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>() == null)
            {
                // If no active profile of this type exists, an empty name is passed to set one.
                ProfileManager.Instance.SetActiveProfile<CountryHeroesPlayerProfile>("");
            }

            _initialized = true;
        }

        /// <summary>
        /// Sums stars over every stored result, complete or not; an empty list gives 0.
        /// </summary>
        public int TotalStarsCount {
            get {
                int totalCount = 0;
                foreach (var res in _levelResults) {
                    totalCount += res.StarsCount;
                }

                return totalCount;
            }
        }
        public int StarsConsumed => _starsConsumed;

        /// <summary>
        /// Adds count to the running total of spent stars.
        /// </summary>
        public void ConsumeStars(int count) => _starsConsumed += count;

        public int GameMode {
            get => _gameMode;
            set => _gameMode = value;
        }
        
        public int AttackGizbornCount {
            get => _attackGizbornCount;
            set => _attackGizbornCount = value;
        }

        public List<string> Achievements {
            get => _achievements;
            set => _achievements = value;
        }

        public CountryHeroesPlayerProfile() {
            _gameMode = E_GameMode.NormalMode;
            _starsConsumed = 0;
            Achievements = new List<string>();
            _attackGizbornCount = 0;
            
            _peristentResources = new List<PeristentResource>();
            _levelResults = new List<LevelResult>();
        }

        #region LevelResults

        public List<LevelResult> GetLevelResults() {
            return _levelResults;
        }

        /// <summary>
        /// Keeps only completed levels with at least the given stars; for example, 2 keeps 2-star
        /// and 3-star results.
        /// </summary>
        public List<LevelResult> GetLevelResults(int stars) {
            List<LevelResult> filteredResults = new List<LevelResult>();

            foreach (var res in _levelResults) {
                if (res.Complete && res.StarsCount >= stars) {
                    filteredResults.Add(res);
                }
            }

            return filteredResults;
        }

        public List<LevelResult> GetBonusLevelResults(int stars) {
            List<LevelResult> filteredResults = new List<LevelResult>();

            foreach (var res in _levelResults) {
                // Bonus levels are recognized by "bonus" appearing anywhere in the lowercased
                // level name.
                if (res.Complete && res.LevelName.ToLower().Contains("bonus") &&  res.StarsCount >= stars) {
                    filteredResults.Add(res);
                }
            }

            return filteredResults;
        }

        public List<LevelResult> GetBonusLevelResults() {
            List<LevelResult> filteredResults = new List<LevelResult>();

            foreach (var res in _levelResults) {
                if (res.Complete && res.LevelName.ToLower().Contains("bonus")) {
                    filteredResults.Add(res);
                }
            }

            return filteredResults;
        }

        public List<LevelResult> GetChapterResults(int chapter) {
            List<LevelResult> filteredResults = new List<LevelResult>();

            foreach (var res in _levelResults) {
                if (res.Complete && res.Chapter == chapter) {
                    filteredResults.Add(res);
                }
            }

            return filteredResults;
        }

        public int GetChapterResultThreeStars(int chapter) {
            var list= GetChapterResults(chapter);
            
            // Counts completed levels of the chapter that have exactly 3 stars.
            var count = list.Where(x => x.StarsCount == 3);

            Debug.Log($"In chapter {chapter} 3stars levels = {count.Count()}");
            
            return count.Count();
        }

        /// <summary>
        /// Never returns null. An unknown name adds a new empty result to the list, so a lookup
        /// also records the level.
        /// </summary>
        public LevelResult GetLevelResult(string levelName) {
            foreach (var res in _levelResults) {
                if (res.LevelName == levelName) {
                    return res;
                }
            }

            var newResult = new LevelResult() {LevelName = levelName};

            _levelResults.Add(newResult);

            return newResult;
        }

        #endregion

        #region Resources

        /// <summary>
        /// Matches the exact name; an unknown resource reads as 0.
        /// </summary>
        public override float GetPersistentResourceCount(string resourceName) {
            foreach (var res in _peristentResources) {
                if (res.Name == resourceName) {
                    return res.Count;
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Unlike the exact lookup, sums every resource whose name contains the text and truncates
        /// each count to int; for example, 1.7 and 2.9 give 3.
        /// </summary>
        public int GetPersistentResourcesCount(string resourceName) {
            int count = 0;

            foreach (var res in _peristentResources) {
                if (res.Name.Contains(resourceName)) {
                    count += (int) res.Count;
                }
            }

            return count;
        }

        /// <summary>
        /// Updates the first entry with the exact name or appends a new one, so names saved through
        /// this method stay unique.
        /// </summary>
        public override void SavePersistentResourceCount(string resourceName, float resourceCount) {
            bool saved = false;

            foreach (var res in _peristentResources) {
                if (res.Name == resourceName) {
                    res.Count = resourceCount;
                    saved = true;
                    break;
                }
            }

            if (!saved) {
                _peristentResources.Add(new PeristentResource(resourceName, resourceCount));
            }
        }

        #endregion

        #region Access to the field Achievements

        public int GetAchievementsCount()
        {
            return Achievements.Count;
        }

        public bool IsAchievementComplete(string achievementName)
        {
            return Achievements.Contains(achievementName);
        }

        /// <summary>
        /// Enum values are matched by their ToString name, so they share storage with the string
        /// overload.
        /// </summary>
        public bool IsAchievementComplete(Achievements achievement)
        {
            return Achievements.Contains(achievement.ToString());
        }

        /// <summary>
        /// Duplicates are ignored, so each name is stored only once.
        /// </summary>
        public void CompleteAchievement(string achievementName)
        {
            if (!Achievements.Contains(achievementName))
            {
                Achievements.Add(achievementName);
                Debug.Log("_achievement added in list");
            }
        }
        #endregion
    }
}
