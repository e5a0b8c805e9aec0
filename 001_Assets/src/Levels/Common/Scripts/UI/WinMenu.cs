/*
 * Shows the level-complete window: it plays the win sound, restarts the window's animation and
 * grades the run into zero to three stars from the elapsed level time against the config's
 * thresholds. It then derives a score and per-star bonus texts and writes the result into the
 * active profile's entry for the current scene. Normal mode counts time as zero, so with positive
 * thresholds it earns every star and the top score bracket. Show calls ComputeScore between
 * grading and saving, and both end by re-selecting the active profile by its own player name.
 */
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Level
{
    public class WinMenu : Window
    {
        [SerializeField]
        private GameObject[] _titles;

        [SerializeField]
        private Image _star1;

        [SerializeField]
        private Image _star2;

        [SerializeField]
        private Image _star3;

        [SerializeField]
        private TextMeshProUGUI _starText1;

        [SerializeField]
        private TextMeshProUGUI _starText2;

        [SerializeField]
        private TextMeshProUGUI _starText3;

        [SerializeField]
        private TextMeshProUGUI _scoreText;
        
        [SerializeField]
        private TextMeshProUGUI _devScoreText;
        
        [SerializeField]
        private AudioData _winSound;

        [SerializeField]
        private Image _iconImage;

        [SerializeField]
        private Image _iconGoldImage;

        [SerializeField]
        private TextMeshProUGUI _hobGoldText;

        [SerializeField]
        private GameObject _leftNote;

        /// <summary>
        /// The score and the three per-star bonuses start at zero and are assigned only in the
        /// score brackets that earn them.
        /// </summary>
        private int _score;
        private int _starPoints1;
        private int _starPoints2;
        private int _starPoints3;

        public override void Show()
        {
            base.Show();

            if (_winSound != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _winSound);
            }

            // The scale is reset before the Show animation plays, so the window starts at full
            // size whatever scale was left on it.
            _window.transform.localScale = Vector3.one;
            CountryHeroesLevelConfig config = (CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;

            var animator = gameObject.GetComponentInChildren<Animator>();
            animator.Play("Show");
            
            float time = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GameMode == E_GameMode.NormalMode 
                ? 0 
                : SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;

            // Each threshold the time exceeds hides one star image and removes one star. With
            // three-star 60, two-star 90, one-star 120 and a time of 100, the time exceeds 60 and
            // 90, leaving one star. The comparisons are strict, so finishing exactly on a
            // threshold keeps that star.
            int stars = 3;

            if (time > config.ThreeStarsTime)
            {
                _star3.gameObject.SetActive(false);
                stars--;
            }

            if (time > config.TwoStarsTime)
            {
                _star2.gameObject.SetActive(false);
                stars--;
            }

            if (time > config.OneStarTime)
            {
                _star1.gameObject.SetActive(false);
                stars--;
            }

            ComputeScore();

            // The result is keyed by the active scene's name, and the stored star count only
            // rises, so a worse replay keeps the best count.
            LevelResult levelResult = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(SceneManager.GetActiveScene().name);
            levelResult.Complete = true;
            
            if (levelResult.StarsCount < stars)
                levelResult.StarsCount = stars;
            
            // Passing the current player's own name re-selects the same profile after its level
            // result changed.
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        }

        public void ComputeScore()
        {
            CountryHeroesLevelConfig config = (CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            // The time is truncated to whole seconds here, while Show graded stars on the
            // untruncated float.
            int time = (int)(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GameMode == E_GameMode.NormalMode 
                ? 0 
                : SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime);

            var oneStarTime = config.OneStarTime;
            var twoStarsTime = config.TwoStarsTime;
            var threeStarsTime = config.ThreeStarsTime;

            // The score is a piecewise sum: each star bracket the run reached pays its remaining
            // time span times that star's weight of 1, 2 or 3. With thresholds 120/90/60
            // (one/two/three) and a time of 75, bonus1 = 30, bonus2 = 15*2 = 30 and the score is
            // 120+90-150 = 60. At a time of 40 the last bracket adds (60-40)*3 = 60, for a score
            // of 150. Past the one-star time the score is zero.
            if (time > oneStarTime)
                _score = 0;
            else if (time > twoStarsTime)
            {
                _starPoints1 = (int)(oneStarTime - time);
                _score = (int)(oneStarTime - time);
            }
            else if (time > threeStarsTime)
            {
                _starPoints1 = (int)(oneStarTime - twoStarsTime);
                _starPoints2 = (int)(twoStarsTime - time) * 2;
                _score = (int)(oneStarTime + twoStarsTime - 2 * time);
            }
            else if (time < oneStarTime)
            {
                _starPoints1 = (int)(oneStarTime - twoStarsTime);
                _starPoints2 = (int)(twoStarsTime - threeStarsTime) * 2;
                _starPoints3 = (int)(threeStarsTime - time) * 3;
                _score = (int)(oneStarTime + twoStarsTime + threeStarsTime - 3 * time);
            }

            _starText1.SetText("+ " + _starPoints1);
            _starText2.SetText("+ " + _starPoints2);
            _starText3.SetText("+ " + _starPoints3);

            // The score is written directly, without comparing it to any previously stored score.
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(SceneManager.GetActiveScene().name).Score = _score;

            int gold = ResourceMarket.GetResourceInGame("Gold");
            bool isLoot = config.LevelType == LevelTypes.looting;

            _iconImage.gameObject.SetActive(!isLoot);
            _iconGoldImage.gameObject.SetActive(isLoot);

            _scoreText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_your_score") + " " + _score);

            _devScoreText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_developer_score") + " " + config.BestScore);

            if (isLoot)
            {
                _hobGoldText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_gold_found") + " " + gold + "/" + config.GoldOnLevel);
                // On looting levels the first title shows when the run ended before the one-star
                // time and the second once the time reached it.
                var isTimeOver = time >= oneStarTime;
                _titles[0].SetActive(!isTimeOver);
                _titles[1].SetActive(isTimeOver);
            }
            else
            {
                _iconImage.sprite = config.HobResource.Sprite[0];
                // The hob count is read from a persistent resource whose key is the hob resource's
                // name with NumForHobs appended, and it is shown out of a fixed 3.
                int hobs = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourcesCount(config.HobResource.name + config.NumForHobs);
                _hobGoldText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_hob_found") + " " + hobs + "/" + 3);
            }
            
            SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        }

        public void GoToTheMap()
        {
            // Delegates to the scene switcher without naming a scene, so the switcher decides the
            // destination.
            SwitchScene();
        }

        private void SwitchScene()
        {
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene();
        }
    }
}
