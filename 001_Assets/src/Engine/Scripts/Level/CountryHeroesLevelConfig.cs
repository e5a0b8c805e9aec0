/*
 * Holds the designer-set data of one Country Heroes level as an asset and exposes it to level
 * code, mostly through read-only properties over serialized fields. It fixes several answers of
 * the base LevelConfig: resources are unlimited, lose conditions are empty and the cheat resource
 * list is fixed. Win conditions, dialogs and tutorials come from serialized lists.
 * CountryHeroesLevel reads LevelEndTrigger from it to detect completion.
 */
using System.Collections.Generic;
using Belmera.Common.Localization;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using UnityEngine;

namespace Level
{
    /// <summary>
    /// The menu entry lets designers create one asset per level from the Create menu in the Unity
    /// editor.
    /// </summary>
    [CreateAssetMenu(menuName = "CountryHeroes/LevelConfig")]
    public class CountryHeroesLevelConfig : LevelConfig
    {
        [SerializeField] private float[] _heroTimeOfArrival;
        [SerializeField] private GameObject[] _restrictedHeroes;

        [SerializeField, LocalizationKey] private string _levelPrefixKey;
        [SerializeField] private string _levelNum;
        [SerializeField] private float _threeStarsTime;
        [SerializeField] private float _twoStarsTime;
        [SerializeField] private float _oneStarTime;
        [SerializeField] private int _bestScore;
        [SerializeField] private List<LevelGoal> _winConditions;
        [SerializeField] private Bonus[] _restrictedBonuses;
        [SerializeField] private List<Dialogs.Dialog> _dialogs;
        [SerializeField] private List<Tutorial.Tutorial> _tutorials;
        [SerializeField] private BaseTrigger _levelStartTrigger;
        [SerializeField] private BaseTrigger _levelEndTrigger;
        [SerializeField] private bool _isBonus;
        [SerializeField] private float maxValueGoodDeeds;
        [SerializeField] private int _chapter;
        [SerializeField] private int _numForHobs;
        [SerializeField] private LevelTypes _levelType;
        [SerializeField] private SettingTypes _settingType;
        [SerializeField] private Resource _hobResource;
        [SerializeField] private int _goldOnLevel;

        /// <summary>
        /// These four fixed names are served as CheatResourcesNames for every level that uses this
        /// config type.
        /// </summary>
        private readonly string[] _debugCheatResourcesNames = new string[]
        {
            "Food",
            "Wood",
            "Gold",
            "Rope"
        };

        /// <summary>
        /// Every level of this type reports unlimited resources.
        /// </summary>
        public override bool ResourcesAreLimited => false;

        public override IEnumerable<string> CheatResourcesNames => _debugCheatResourcesNames;

        public override IEnumerable<LevelCondition> WinConditions => _winConditions;

        /// <summary>
        /// A new empty list is built on every call, so no lose condition ever applies and anything
        /// a caller adds to it is discarded.
        /// </summary>
        public override IEnumerable<LevelCondition> LoseConditions => new List<LevelCondition>();

        /// <summary>
        /// Dialog and Tutorial lists are returned as LevelCondition sequences, which compiles only
        /// because both types derive from LevelCondition.
        /// </summary>
        public override IEnumerable<LevelCondition> Dialogs => _dialogs;
        public override IEnumerable<LevelCondition> Tutorials => _tutorials;

        public float ThreeStarsTime => _threeStarsTime;
        public float TwoStarsTime => _twoStarsTime;
        public float OneStarTime => _oneStarTime;
        public int BestScore => _bestScore;
        public string LevelPrefixKey => _levelPrefixKey;
        public string LevelNum => _levelNum;
        public Bonus[] RestrictedBonuses => _restrictedBonuses;

        public BaseTrigger LevelStartTrigger => _levelStartTrigger;
        public BaseTrigger LevelEndTrigger => _levelEndTrigger;
        public float[] HeroTimeOfArrival => _heroTimeOfArrival;
        public GameObject[] RestrictedHeroes => _restrictedHeroes;
        public bool IsBonus => _isBonus;
        public float MaxValueGoodDeeds => maxValueGoodDeeds;
        /// <summary>
        /// Unlike most properties here, Chapter, LevelType, SettingType, HobResource and
        /// GoldOnLevel have setters that write to the asset's own fields, so every reader of this
        /// asset sees the change.
        /// </summary>
        public int Chapter { get => _chapter; set => _chapter = value; }
        /// <summary>
        /// Formats with at least two digits: 3 gives "03", 12 gives "12" and 123 gives "123".
        /// NumForHobsInt returns the raw number.
        /// </summary>
        public string NumForHobs => _numForHobs.ToString("00");
        public int NumForHobsInt => _numForHobs;
        public LevelTypes LevelType { get => _levelType; set => _levelType = value; }
        public SettingTypes SettingType { get => _settingType; set => _settingType = value; }
        public Resource HobResource { get => _hobResource; set => _hobResource = value; }
        public int GoldOnLevel { get => _goldOnLevel; set => _goldOnLevel = value; }
    }
}
