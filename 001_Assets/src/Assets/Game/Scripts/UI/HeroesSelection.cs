/*
 * Runs the pre-level hero picking window. Heroes are clicked or dragged into slots, one slot per
 * arrival time in the level config, and OK spawns each chosen hero after its slot's delay. Start
 * fills the row and the slots, then waits for the level's start trigger or a few frames before
 * calling Show. Show either starts the level at once or opens the window, and on level 3 it may
 * run the tutorial. _selectedIndices is the shared state that CheckOkButton reads to gate OK and
 * advance the tutorial.
 */
using Level.Bonuses;
using UnityEngine;
using TMPro;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System.Collections;
using System.Linq;
using Profile;
using Belmera.Common.Triggers;
using DG.Tweening;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Level
{
    public class HeroesSelection : Window
    {
        [SerializeField]
        private UnityEngine.GameObject[] _heroesPrefabs;

        [SerializeField]
        private BonusesContainer _bonusesContainer;
        
        [SerializeField]
        private UnityEngine.GameObject _maximizeButton;
        
        [SerializeField]
        private Sprite[] _skillSprites;
        
        [SerializeField]
        private Sprite[] _skillDisabledSprites;
        
        [SerializeField]
        private UnityEngine.UI.Image[] _skillImages;
        
        [SerializeField]
        private UnityEngine.UI.Image[] _skillDisabledImages;

        [SerializeField]
        private SelectionSlot[] _slots;
        
        /// <summary>
        /// Home positions of the heroes in the row, indexed like _heroesPrefabs; a hero sent back
        /// tweens to its matching entry.
        /// </summary>
        [SerializeField]
        private GameObject[] _allHeroes;
        
        /// <summary>
        /// Draggable hero objects, indexed like _heroesPrefabs; a hero's index is found by looking
        /// its object up here.
        /// </summary>
        [SerializeField]
        private GameObject[] _activeHeroes;
        
        [SerializeField]
        private Button _okButton;

        [SerializeField]
        private GameObject _tutorialTitle;

        [SerializeField]
        private GameObject _resizeButton;

        [SerializeField]
        private GameObject _tutorialOKButton;

        [SerializeField]
        private GameObject[] _tutorialArrows;

        [SerializeField]
        private GameObject _slotBlocker;
        
        /// <summary>
        /// One entry per arrival time. Null means the slot is empty; otherwise the entry holds the
        /// index of the hero placed there.
        /// </summary>
        private int?[] _selectedIndices;

        /// <summary>
        /// 0 means no tutorial. Show moves it to step 1, and NextTutorStep raises it from there.
        /// </summary>
        private int _tutorStep;
        
        private ITriggerHandler _startTrigger;

        private GameObject _heroesStart;

        private CountryHeroesLevelConfig levelConfig;
        
        private void Start()
        {
            _okButton.interactable = false;
            _heroesStart = GameObject.FindGameObjectWithTag("HeroesStart");
            SceneSingleton<EventManager>.Instance
                .AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);

            LevelConfig levelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            // With a start trigger, the window waits for that trigger's Action event; without one,
            // DelayedShow opens it after three end-of-frame waits.
            if (((CountryHeroesLevelConfig) levelConfig).LevelStartTrigger != null)
            {
                _startTrigger = ((CountryHeroesLevelConfig) levelConfig).LevelStartTrigger.GetHandler();
                _startTrigger.Start();
            }
            else
            {
                StartCoroutine(DelayedShow());
            }
                
                
            float[] arrivalOffsets = ((CountryHeroesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).HeroTimeOfArrival;
            GameObject[] forbiddenHeroes = ((CountryHeroesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).RestrictedHeroes;
            _selectedIndices = new int?[arrivalOffsets.Length];
            // _activeHeroes, _allHeroes, _slots, _skillImages and _skillDisabledImages are indexed
            // in step with _heroesPrefabs, so each must be at least that long.
            for (int i = 0; i < _heroesPrefabs.Length; i++)
            {
                // Restricted heroes are hidden and cannot be picked; the rest start at their home
                // positions.
                _activeHeroes[i].SetActive(!forbiddenHeroes.Contains(_heroesPrefabs[i]));
                _activeHeroes[i].transform.localPosition = _allHeroes[i].transform.localPosition;
                
                // Slots past the arrival times get -1 and are hidden. With 4 heroes and arrival
                // times 0 and 30, slot 0 shows no timer, slot 1 shows 00:30, and slots 2 and 3 are
                // hidden.
                _slots[i].SetArrivalTime(i < arrivalOffsets.Length ? arrivalOffsets[i] : -1f);

                // The hero's bonus level indexes the sprite arrays, so they need an entry for
                // every level GetHeroBonusLevel can return.
                _skillImages[i].sprite = _skillSprites[_bonusesContainer.GetHeroBonusLevel(_heroesPrefabs[i])];
                _skillDisabledImages[i].sprite = _skillDisabledSprites[_bonusesContainer.GetHeroBonusLevel(_heroesPrefabs[i])];
            }
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
        }

        private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.Action) {return;}
            if (triggerHandlerEvent.Target != _startTrigger) {return;}
            Show();
        }

        private IEnumerator DelayedShow()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Show();
        }

        public override void Show()
        {
            _maximizeButton.SetActive(false);
            // No arrival times means there are no slots to fill, so the window is skipped and the
            // level starts directly.
            if (((CountryHeroesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).HeroTimeOfArrival.Length == 0)
            {
                ((CountryHeroesLevel)SceneSingleton<Belmera.Game.Level.Level>.Instance).CanStart = true;
                SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = false;
                SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
            }
            else
            {
                base.Show();
                
                CountryHeroesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
                // The tutorial flag is on when the profile's "tutorial" resource is at least
                // float.Epsilon.
                bool tutorial = !(profile.GetPersistentResourceCount("tutorial") < float.Epsilon);
                
                levelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance?.LevelConfig as CountryHeroesLevelConfig;


                // The tutorial runs only for LevelNum "3" of type level with the flag set, and not
                // when the active scene's name contains "51".
                if (levelConfig.LevelNum == "3" &&
                    levelConfig.LevelType == LevelTypes.level & tutorial)
                {
                    if (!SceneManager.GetActiveScene().name.Contains("51"))
                    {
                        _tutorStep = 0;
                        NextTutorStep();
                    }
                }
            }
        }

        public void ShowTooltip(UnityEngine.GameObject heroSlot)
        {
            // The object's position in _activeHeroes gives the prefab whose bonus is shown; the
            // text is the bold title, a line break and the description.
            HeroBonus bonus = _bonusesContainer.GetHeroBonus(_heroesPrefabs[System.Array.IndexOf(_activeHeroes, heroSlot)]);

            string text = "<b>" + SceneSingleton<LocalizationManager>.Instance.GetString(bonus.titleKey) + "</b>\n" +
                          SceneSingleton<LocalizationManager>.Instance.GetString(bonus.descriptionKey);
            
            SceneSingleton<Tooltip>.Instance.Show(null, 
                text, 
                heroSlot.transform);
        }

        /// <summary>
        /// Click handling: a hero already in a slot is taken out and sent home; otherwise it fills
        /// the first empty slot, or goes home when every slot is full. With slots [null, 2],
        /// clicking hero 0 puts it in slot 0, and clicking hero 2 empties slot 1.
        /// </summary>
        public void DropHeroSlot(UnityEngine.GameObject heroSlot, bool isClick)
        {
            int heroIndex = System.Array.IndexOf(_activeHeroes, heroSlot);
            bool dropped = false;
            for (int i = 0; i < _selectedIndices.Length; i++)
            {
                //If slot already contains dragged hero
                if (_selectedIndices[i] == heroIndex)
                {
                    //Move that hero back on the right in row
                    _activeHeroes[_selectedIndices[i].Value].transform.DOLocalMove(_allHeroes[_selectedIndices[i].Value].transform.localPosition, 0.2f);
                    _selectedIndices[i] = null;
                    CheckOkButton();
                    return;
                }
            }

            for (int i = 0; i < _selectedIndices.Length; i++)
            {
                if (_selectedIndices[i] == null)
                {
                    _selectedIndices[i] = heroIndex;
                    dropped = true;

                    heroSlot.transform.DOLocalMove(_slots[i].transform.localPosition, 0.2f);
                    break;
                }
            }
            CheckOkButton();
            if (dropped)
                return;

            heroSlot.transform.DOLocalMove(_allHeroes[heroIndex].transform.localPosition, 0.2f);
        }

        /// <summary>
        /// Drag handling: the hero leaves any slot it held, then snaps to the first active slot
        /// within one hero width of the drop point. A hero already in that slot is sent home and
        /// replaced, and if no slot is in range the dragged hero goes home.
        /// </summary>
        public void DropHeroSlot(UnityEngine.GameObject heroSlot)
        {
            int heroIndex = System.Array.IndexOf(_activeHeroes, heroSlot);
            bool dropped = false;
            // Unlike the click version, this loop does not return, so a hero dragged out of one
            // slot can land in another.
            for (int i = 0; i < _selectedIndices.Length; i++)
            {
                //If slot already contains dragged hero
                if (_selectedIndices[i] == heroIndex)
                {
                    _selectedIndices[i] = null;
                }
            }

            RectTransform heroRectTransform = (RectTransform)heroSlot.transform;
            for (int i = 0; i < _slots.Length; i++)
            {
                // Slots past the arrival-time count were hidden in Start, so this check also keeps
                // i inside _selectedIndices.
                if (_slots[i].isActiveAndEnabled)
                {
                    // With a 100-wide hero rect and a slot at (300, 0), a drop at (360, 40) is
                    // about 72.1 away, so the hero snaps there.
                    if (Vector3.Distance(_slots[i].transform.localPosition, heroSlot.transform.localPosition) <= 
                        heroRectTransform.rect.width)
                    {
                        dropped = true;
                        heroSlot.transform.DOLocalMove(_slots[i].transform.localPosition, 0.2f);
                        if (_selectedIndices[i] != null)
                            _activeHeroes[_selectedIndices[i].Value].transform.DOLocalMove(
                                _allHeroes[_selectedIndices[i].Value].transform.localPosition, 0.2f);
                        _selectedIndices[i] = heroIndex;
                        break;
                    }
                }
            }
            CheckOkButton();
            if (dropped)
                return;

            heroSlot.transform.DOLocalMove(_allHeroes[heroIndex].transform.localPosition, 0.2f);
        }

        private void CheckOkButton()
        {
            // OK is enabled only once every slot holds a hero.
            if (_selectedIndices.Any(selectedIndex => selectedIndex == null))
            {
                _okButton.interactable = false;
                return;
            }

            // During the tutorial, each call with all slots filled advances one step; at step 2
            // this is how the player's full selection moves on to step 3.
            if (_tutorStep > 0)
                NextTutorStep();
            _okButton.interactable = true;
        }

        public void SelectHeroes()
        {
            ((CountryHeroesLevel) SceneSingleton<Belmera.Game.Level.Level>.Instance).CanStart = true;
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = false;
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
            
            // Reads .Value for every slot, so every slot must hold a hero, which is the same
            // condition that enables OK. The hero in slot i spawns after arrival time i.
            for (int i = 0; i < _selectedIndices.Length; i++)
            {
                StartCoroutine(SpawnHero(
                    ((CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).HeroTimeOfArrival[i], 
                    _heroesPrefabs[_selectedIndices[i].Value]));
            }
            
            Close();
        }

        public void Hide()
        {
            // Closes without starting the level. The selection is kept, and the maximize button
            // that Show hid comes back.
            _maximizeButton.SetActive(true);
            Close();
        }

        private IEnumerator SpawnHero(float time, GameObject heroPrefab)
        {
            // WaitForSeconds counts scaled time, so the delay runs only while Time.timeScale is
            // above zero.
            yield return new WaitForSeconds(time);
            // Each hero is created under HeroesStart's parent at HeroesStart's position and set to
            // the RunToBase state, then its bonus is shown.
            var hero = Instantiate(heroPrefab, _heroesStart.transform.parent).GetComponent<LevelObject>();
            hero.transform.position = _heroesStart.transform.position;
            hero.CurrentStateName = "RunToBase";
            _bonusesContainer.ShowBonus(heroPrefab);
        }

        private void Update()
        {
        }

        /// <summary>
        /// Increments the step, then applies it. Step 1 blocks the slots, shows the first text and
        /// the tutorial OK button, and hides the normal OK and resize buttons. Step 2 unblocks the
        /// slots so the player can fill them. Step 3 swaps the arrows, blocks the slots again and
        /// shows the third text. Any later step restores the normal buttons and hides the tutorial
        /// UI.
        /// </summary>
        public void NextTutorStep()
        {
            _tutorStep++;
            switch (_tutorStep)
            {
                case 1:
                    _slotBlocker.SetActive(true);
                    _tutorialTitle.SetActive(true);
                    _tutorialTitle.GetComponentInChildren<TextMeshProUGUI>().SetText(SceneSingleton<LocalizationManager>.Instance.GetString("lvl3_t1"));
                    
                    _tutorialOKButton.SetActive(true);
                    
                    _resizeButton.SetActive(false);
                    _okButton.gameObject.SetActive(false);
                    break;
                case 2:
                    _tutorialTitle.GetComponentInChildren<TextMeshProUGUI>().SetText(SceneSingleton<LocalizationManager>.Instance.GetString("lvl3_t2"));
                    
                    _slotBlocker.SetActive(false);
                    _tutorialOKButton.SetActive(false);
                    break;
                case 3:
                    _tutorialArrows[0].SetActive(false);
                    _tutorialArrows[1].SetActive(true);
                    _tutorialOKButton.SetActive(true);
                    _slotBlocker.SetActive(true);
                    _tutorialTitle.GetComponentInChildren<TextMeshProUGUI>().SetText(SceneSingleton<LocalizationManager>.Instance.GetString("lvl3_t3"));
                    break;
                // Each later full selection lands here again while _tutorStep stays above 0, which
                // just reapplies the normal layout.
                default:
                    _okButton.gameObject.SetActive(true);
                    _resizeButton.SetActive(true);
                    _tutorialArrows[0].SetActive(false);
                    _tutorialArrows[1].SetActive(false);
                    _tutorialTitle.SetActive(false);
                    _slotBlocker.SetActive(false);
                    break;
            }
        }
    }
}
