/*
 * Tracks a good-deeds meter for levels whose config gives a nonzero MaxValueGoodDeeds. When a task
 * is canceled, each listed good task adds its configured points, and while the Ivanhoe bonus is
 * active any task not in the excepted list adds 5 more. Each fill update clamps the value, moves
 * the fill image and its marker, and lets every BonusPercent unlock its bonus once the ratio
 * reaches its threshold. FullGoodHandler is raised at 100%.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace GoodDeeds
{
    public class GoodDeeds: MonoBehaviour
    {
        [SerializeField] private Image filling;
        [SerializeField] private RectTransform iconRectTransform;
        [SerializeField] private Transform parentIconBonus;
        [SerializeField] private Image prefabsIconBonus;
        [SerializeField] private TextMeshProUGUI textCountGoodDeeds;
        /// <summary>
        /// Thresholds are whole percents, and Start places one icon for each along the bar.
        /// </summary>
        [SerializeField] private BonusPercent[] arrayBonus;
        [SerializeField] private Bonus ivanhoeBonus;
        [SerializeField] private List<GoodTask> goodTasks;
        [SerializeField] private List<GoodTask> exceptedTasks;
        [SerializeField] private GameObject goodFlyingIcon;
        [SerializeField] private AudioData audio;
        [SerializeField] private ParticleSystem particles;

        /// <summary>
        /// Built from the serialized lists in Start; ToDictionary throws if the same task appears
        /// twice in one list.
        /// </summary>
        private Dictionary<Task, int> goodTasksDictionary;
        private Dictionary<Task, int> exceptedTasksDictionary;
        private float _maxValue_lvl;
        private float _currentValue;
        /// <summary>
        /// Fill ratio from 0 to 1; for example, 30 of a maximum of 120 gives 0.25.
        /// </summary>
        private float _normalize;
        public static event Action FullGoodHandler;

        private void Start()
        {
            var currentLevel = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as Level.CountryHeroesLevelConfig;
            _maxValue_lvl = currentLevel.MaxValueGoodDeeds;

            // A zero maximum turns the meter off entirely, so FillingGoodDeeds never divides by
            // zero.
            if (_maxValue_lvl == 0)
            {
                enabled = false;
                gameObject.SetActive(false);
                return;
            }

            textCountGoodDeeds.text = _maxValue_lvl.ToString("f0");
            filling.fillAmount = 0;

            for (int i = 0; i < arrayBonus.Length; i++)
            {
                var bonusIcon = Instantiate(prefabsIconBonus, parentIconBonus);
                arrayBonus[i].CalculateSpriteBonus(bonusIcon);
                CalculatePositionSprite(bonusIcon.rectTransform, arrayBonus[i].Percent);
            }

            goodTasksDictionary = goodTasks.ToDictionary(t => t.Task, t => t.Good);
            exceptedTasksDictionary = exceptedTasks.ToDictionary(t => t.Task, t => t.Good);

            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
            // Draws the moving marker above the bonus icons created earlier.
            iconRectTransform.SetAsLastSibling();
        }

        private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
        {
            if(taskInQueueEvent.EventSubtype != TaskManagerEventType.Canceled) return;
            var task = taskInQueueEvent.Target.Task;
            if (goodTasksDictionary.ContainsKey(task))
            {
                FillingGoodDeeds(goodTasksDictionary[task]);
                Instantiate(goodFlyingIcon, taskInQueueEvent.Target.Target.gameObject.transform.position, Quaternion.identity);
            }

            // This check is independent of the one above, so a good task outside the excepted list
            // earns both its own points and the extra 5.
            if (ivanhoeBonus.IsActivate && !exceptedTasksDictionary.ContainsKey(task))
            {
                FillingGoodDeeds(5);
            }
        }

        public void FillingGoodDeeds(float value)
        {
            // Negative values can lower the meter. Clamping keeps it between 0 and the level
            // maximum; for example, 110 + 20 with a maximum of 120 becomes 120.
            _currentValue += value;
            _currentValue = Mathf.Clamp(_currentValue, 0, _maxValue_lvl);

            _normalize = _currentValue / _maxValue_lvl;
            filling.fillAmount = _normalize;

            for (int i = 0; i < arrayBonus.Length; i++)
            {
                arrayBonus[i].CalculateBonus(_normalize, particles.gameObject, audio);
            }

            CalculatePositionSprite(iconRectTransform, filling.fillAmount);

            // Fires again on every later fill while the meter stays full.
            if (_normalize >= 1)
            {
                FullGoodHandler?.Invoke();
            }
        }

        private void CalculatePositionSprite(RectTransform rectTransformObject, float percent)
        {
            // The offset is proportional to the ratio: with a preferred height of 400 and a ratio
            // of 0.25, the item sits 100 units up.
            var position = filling.preferredHeight * percent;

            rectTransformObject.localPosition = new Vector3(rectTransformObject.localPosition.x, position);
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
        }
    }

    [Serializable]
    public struct GoodTask
    {
        [SerializeField] private Task task;
        [SerializeField] private int good;

        public Task Task
        {
            get { return task; }
            set { task = value; }
        }

        public int Good
        {
            get { return good; }
            set { good = value; }
        }
    }

    [Serializable]
    public class BonusPercent
    {
        [SerializeField] private int percent;
        [SerializeField] private Bonus bonus;

        [Header("Sprite to bonus")] 
        [SerializeField] private Sprite spriteBonusActivate;
        [SerializeField] private Sprite spriteBonusDisactivate;

        private Image _bonusIcon;
        private bool _isActive;

        public float Percent
        {
            // Converts the stored whole percent to a ratio; for example, 50 becomes 0.5.
            get { return percent * 0.01f; }
        }

        public void CalculateSpriteBonus(Image bonusIcon)
        {
            _bonusIcon = bonusIcon;
            _bonusIcon.sprite = spriteBonusDisactivate;
            _bonusIcon.SetNativeSize();
        }

        public void CalculateBonus(float normalize, GameObject particles, AudioData audio)
        {
            // Each threshold activates its bonus at most once per instance.
            if (_isActive) return;

            if (Percent <= normalize)
            {
                bonus.Activate();
                _isActive = true;
                // Particles spawn in world space slightly left of the icon, rotated 90 degrees
                // around z.
                Vector3 iconPosition = Camera.main.ScreenToWorldPoint(_bonusIcon.rectTransform.position + Vector3.left * 50);
                iconPosition.z = 0;
                UnityEngine.Object.Instantiate(particles, iconPosition, Quaternion.Euler(new Vector3(0,0,90)));
                SceneSingleton<AudioManager>.Instance.PlaySound(null, audio);
                _bonusIcon.sprite = spriteBonusActivate;
            }
        }
    }

#pragma warning disable 612
    [Obsolete]
    public class GoodDeedsTarget : MonoBehaviour
    {
    }
}
