/*
 * Drives one hero bonus button through a cooldown, ready and active cycle. Init reads the hero's
 * upgrade level from the player profile and picks that level's cooldown, bonus list and frame, and
 * the button starts in cooldown. Update adds frame time only while the level has started, is not
 * paused and the button is not ready. It fills the image from 0 to 1 over the cooldown, or over
 * the first bonus's duration once activated. Each transition dispatches a BonusButtonEvent and
 * plays a sound, and a static event lets buttons spawn particles on each other.
 */
using System;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Level.Bonuses
{
    public class BonusButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private AudioData _activateSound;
        [SerializeField] private AudioData _readySound;
        [SerializeField] private AudioData _deactivateSound;
        [SerializeField] private GameObject _particles;
        [SerializeField] private TMPro.TextMeshProUGUI _levelText;
        [SerializeField] private Image frame;

        private Image _image;
        private Button _button;
        private string _tooltip;
        private bool _bonusActive;
        private float _currentCooldown;
        private bool _interactable;
        private HeroBonus _heroBonus;
        private float _cooldown;
        private Bonus _bonus;
        private BonusList _bonuses;

        private Sprite _normalSprite;
        private Sprite _activeSprite;
        private Sprite _disabledSprite;
        private Sprite _pressedSprite;
        private Sprite _hoverSprite;

        private string _titleKey;
        private string _descriptionKey;
        private int _bonusLevel;

        /// <summary>
        /// Has to run right after instantiation, as ShowBonus does, since Update and Activate use
        /// the image, bonus and cooldown set here. A level of n reads cooldowns[n], bonusLists[n]
        /// and frames[n].
        /// </summary>
        public void Init(HeroBonus heroBonus)
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);

            _button = GetComponentInChildren<Button>();
            _image = _button.image;
            _bonusLevel = (int) SceneSingleton<ProfileManager>.Instance
                .GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetPersistentResourceCount(heroBonus.upgradeResource.name);

            _heroBonus = heroBonus;
            _cooldown = heroBonus.cooldowns[_bonusLevel];
            // This first bonus supplies the Duration that times the active phase, and it is the
            // one that ready and deactivated events carry.
            _bonus = heroBonus.bonusLists[_bonusLevel].bonuses[0];
            _bonuses = heroBonus.bonusLists[_bonusLevel];
            _normalSprite = heroBonus.normalSprite;
            _activeSprite = heroBonus.activeSprite;
            _disabledSprite = heroBonus.disabledSprite;
            _hoverSprite = heroBonus.hoverSprite;
            _pressedSprite = heroBonus.pressedSprite;
            _titleKey = heroBonus.titleKey;
            _descriptionKey = heroBonus.descriptionKey;
            frame.sprite = heroBonus.frames[_bonusLevel];

            // The Button's own disabled sprite is the normal sprite. Readiness is shown through
            // _image and _backgroundImage, and _interactable rather than Button.interactable gates
            // Activate.
            var spriteState = new SpriteState()
            {
                highlightedSprite = _hoverSprite, pressedSprite = _pressedSprite,
                disabledSprite = _normalSprite
            };
            _button.spriteState = spriteState;

            // Localized once here as a bold title followed by the description on a new line.
            _tooltip =
                $"<b>{SceneSingleton<LocalizationManager>.Instance.GetString(_titleKey)}</b>\n{SceneSingleton<LocalizationManager>.Instance.GetString(_descriptionKey)}";

            SetStateForCooldown();
            MaryBonusActivated += SpawnParticles;
        }


        /// <summary>
        /// Static, so one handler list is shared by every BonusButton. Each button subscribes in
        /// Init and leaves in OnDisable, and re-enabling does not subscribe again.
        /// </summary>
        private static event Action<BonusButton> MaryBonusActivated;

        private void OnDisable()
        {
            // Instance may be null at teardown, in which case the listener removal is skipped.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
            MaryBonusActivated -= SpawnParticles;
        }

        private void SpawnParticles(BonusButton bonus)
        {
            // The button passed in is the sender and shows no particles; every other subscribed
            // button does.
            if (bonus == this)
            {
                return;
            }

            var screenPoint = Camera.main.ScreenToWorldPoint(transform.position);
            screenPoint.z = 10;

            Instantiate(_particles, screenPoint, Quaternion.identity, transform);
        }

        public void Activate()
        {
            
            // Ignored until the cooldown has filled; both state setters clear this flag again.
            if (!_interactable)
            {
                return;
            }
            
            // Each bonus is announced before it is activated. With an empty list no state changes
            // and only the sound plays.
            foreach (var bonus in _bonuses.bonuses)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(
                    new BonusButtonEvent(BonusButtonEventType.BonusActivated, bonus));
                _bonusActive = true;
                bonus.Activate();
                SetStateForActive();
            }
            
            SceneSingleton<AudioManager>.Instance.PlaySound(null, _activateSound);
        }

        private void SetStateForCooldown()
        {
            _backgroundImage.sprite = _disabledSprite;
            _image.fillAmount = 0f;
            _image.sprite = _normalSprite;
            _interactable = false;
        }

        private void SetStateForActive()
        {
            _backgroundImage.sprite = _activeSprite;
            _image.sprite = _disabledSprite;
            _image.fillAmount = 0f;
            _interactable = false;
        }

        /// <summary>
        /// Counting stops while ready, so a ready button waits for Activate. Example: with an 8 s
        /// cooldown the fill is 0.5 at 4 s and 1 at 8 s, then the timer resets to 0.
        /// </summary>
        private void Update()
        {
            if (SceneSingleton<global::Belmera.Game.Level.Level>.Instance == null ||
                _interactable ||
                SceneSingleton<global::Belmera.Game.Level.Level>.Instance.Paused ||
                !SceneSingleton<global::Belmera.Game.Level.Level>.Instance.Started)
            {
                return;
            }

            _currentCooldown += Time.deltaTime;
            
            if (_bonusActive)
            {
                _image.fillAmount = _currentCooldown / _bonus.Duration;
                // Image.fillAmount is clamped to 0..1, so an overshooting frame still reads as 1.
                if (_image.fillAmount >= 1)
                {
                    _bonusActive = false;
                    _currentCooldown = 0f;
                    SetStateForCooldown();
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, _deactivateSound);
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusButtonEvent(
                        BonusButtonEventType.BonusDeactivated, _bonus));
                }
            }
            else
            {
                _image.fillAmount = _currentCooldown / _cooldown;
                if (_image.fillAmount >= 1)
                {
                    _interactable = true;
                    _currentCooldown = 0f;
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusButtonEvent(
                        BonusButtonEventType.BonusReady, _bonus));
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, _readySound);
                }
            }
        }

    
        /// <summary>
        /// Only shortens the cooldown phase and never past full. With a cooldown of 10, a timer of
        /// 7 and a delta of 5, the timer becomes 10 and the next counted Update marks the button
        /// ready.
        /// </summary>
        public void DecreaseCooldown(float delta)
        {
            if (!_bonusActive)
            {
                _currentCooldown = Math.Min(_cooldown, _currentCooldown + delta);
            }
        }

        /// <summary>
        /// Any subtype counts when the target is a ReduceBonusCooldownBonus other than this
        /// button's own bonus and the button is not active. The timer is set to full, so the next
        /// counted Update makes the button ready.
        /// </summary>
        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (bonusEvent.Target is ReduceBonusCooldownBonus && 
                bonusEvent.Target != _bonus && 
                !_bonusActive)
            {
                _currentCooldown = _cooldown;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (string.IsNullOrEmpty(_tooltip))
            {
                return;
            }
            
            Tooltip.Instance.Show(null, _tooltip, transform);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (string.IsNullOrEmpty(_tooltip))
            {
                return;
            }
            
            Tooltip.Instance.Hide();
        }
    }
}
