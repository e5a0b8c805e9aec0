/*
 * Holds the scene's single running level. Init copies the config's starting resources into a list
 * of its own, registers every LevelObject found in the scene, and starts each win and lose
 * condition listening after hooking its own handler for condition events. Other code changes
 * counts through ModifyResourceCount, which broadcasts a ResourceValueEvent, and adds bonuses and
 * level objects to the lists kept here. When a condition reports completion, a lose condition ends
 * the level at once, while a win needs every win condition complete; LevelWon and LevelFinished
 * then go out through the EventManager. Level time counts only while started, not paused and not
 * stopped.
 */
namespace Belmera.Game.Level
{
    using System.Collections.Generic;
    using System.Linq;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using Belmera.Utils.Tags;
    using Bonuses;
    using LevelObject;
    using Resources;
    using UnityEngine;

    /// <summary>The level of the scene: its config, resources, bonuses, objects, time and conditions.</summary>
    public class Level : SceneSingleton<Level>
    {
        #region [ Inspector properties ]

        /// <summary>
        /// Must be set before Init runs, which reads it with no null check; OnDestroy checks it.
        /// </summary>
        [SerializeField] LevelConfig _levelConfig;

        #endregion

        #region [ Fields ]

        /// <summary>
        /// Working copies of the config's starting counts, built in Init and null before it.
        /// </summary>
        private List<ResourceValue> _resources;
        private readonly List<Bonus> _bonuses = new List<Bonus>();
        private readonly List<LevelObject> _levelObjects = new List<LevelObject>();
        /// <summary>
        /// _wasStarted stays true after the first start so CellCreated is sent once; _stopped is
        /// set only by Finish and never cleared.
        /// </summary>
        private bool _started;
        private bool _wasStarted;
        private bool _stopped;
        private float _currentLevelTime;

        #endregion

        #region [ Properties ]

        public LevelConfig LevelConfig => _levelConfig;
        public IEnumerable<ResourceValue> OnLevelResources => _resources;
        public IEnumerable<LevelObject> LevelObjects => _levelObjects;

        /// <summary>The level runs; the first start lets the objects begin their work.</summary>
        public bool Started
        {
            get => _started;
            set
            {
                _started = value;
                // Stopping, or starting again after a first start, only changes the flag.
                if (!value || _wasStarted)
                {
                    return;
                }
                // Example: setting Started to true, false, then true sends CellCreated once, on
                // the first true.
                _wasStarted = true;
                Dispatch(LevelEventType.CellCreated);
            }
        }

        public bool Paused { get; set; }
        public bool Stopped => _stopped;
        public bool IgnoreMouse { get; set; }

        /// <summary>Seconds the level has run, started and not paused.</summary>
        public float CurrentLevelTime => _currentLevelTime;

        #endregion

        #region [ Unity messages ]

        protected override void Init()
        {
            base.Init();
            // Each entry is a new ResourceValue, so changing counts during play leaves the
            // config's own entries as they were.
            _resources = _levelConfig.Resources
                .Select(value => new ResourceValue { Resource = value.Resource, Count = value.Count })
                .ToList();
            // Objects already in the scene are registered here; later ones come in through
            // AddLevelObject.
            foreach (LevelObject levelObject in FindObjectsOfType<LevelObject>())
            {
                AddLevelObject(levelObject);
            }

            // The handler is in place before any condition starts listening, so a completion
            // reported while a condition starts is not missed.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            foreach (LevelCondition condition in _levelConfig.WinConditions.Concat(_levelConfig.LoseConditions))
            {
                condition.StartListen();
            }
        }

        /// <summary>
        /// Example: at 60 frames a second about 0.0167 s is added per frame, so a minute of play
        /// gives 60; paused or stopped frames add nothing.
        /// </summary>
        private void Update()
        {
            if (_started && !Paused && !_stopped)
            {
                _currentLevelTime += Time.deltaTime;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The EventManager instance may be null during teardown; then there is nothing to
            // remove.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            if (_levelConfig != null)
            {
                // Stops every condition that Init started.
                foreach (LevelCondition condition in _levelConfig.WinConditions.Concat(_levelConfig.LoseConditions))
                {
                    condition.StopListen();
                }
            }
            // Each bonus added during the level has its activation reset.
            foreach (Bonus bonus in _bonuses)
            {
                bonus.ResetActivation();
            }
        }

        #endregion

        #region [ Resources ]

        public float GetResourceCount(Resource resource)
        {
            // A resource that is not in the level's list counts as 0.
            return GetResourceValue(resource)?.Count ?? 0f;
        }

        public void ModifyResourceCount(ResourceValue resourceValue)
        {
            ModifyResourceCount(resourceValue.Resource, resourceValue.Count);
        }

        /// <summary>Adds <paramref name="delta"/> (may be negative) to the level's count of the resource.</summary>
        public void ModifyResourceCount(Resource resource, float delta)
        {
            // An unknown resource is added with count 0 before the delta is applied.
            ResourceValue value = GetResourceValue(resource);
            if (value == null)
            {
                value = new ResourceValue { Resource = resource };
                _resources.Add(value);
            }
            value.Count += delta;
            // Example: limited level, count 3, delta -5 gives -2, clamped to 0; on an unlimited
            // level -2 stays. The event goes out in both cases.
            if (_levelConfig.ResourcesAreLimited && value.Count < 0f)
            {
                value.Count = 0f;
            }
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ValueChanged, value));
        }

        private ResourceValue GetResourceValue(Resource resource)
        {
            return _resources.Find(value => value.Resource == resource);
        }

        #endregion

        #region [ Bonuses ]

        /// <summary>Adds the bonus to the level's active bonuses, activating it if it is not yet.</summary>
        public void AddBonus(Bonus bonus)
        {
            // Listing and activation are separate: a bonus already listed but inactive is
            // activated again, an active one is left alone.
            if (!_bonuses.Contains(bonus))
            {
                _bonuses.Add(bonus);
            }
            if (!bonus.IsActivate)
            {
                bonus.Activate();
            }
        }

        /// <summary>
        /// Only drops it from the list; its activation is not touched.
        /// </summary>
        internal void RemoveBonus(Bonus bonus)
        {
            _bonuses.Remove(bonus);
        }

        /// <summary>The active bonuses of the type.</summary>
        public IEnumerable<T> GetBonuses<T>() where T : Bonus
        {
            // ToList makes a copy, so callers may iterate while bonuses are added or removed.
            return _bonuses.OfType<T>().Where(bonus => bonus.IsActivate).ToList();
        }

        #endregion

        #region [ Level objects ]

        internal void AddLevelObject(LevelObject levelObject)
        {
            // Adding an object already listed does nothing.
            if (!_levelObjects.Contains(levelObject))
            {
                _levelObjects.Add(levelObject);
            }
        }

        internal void RemoveLevelObject(LevelObject levelObject)
        {
            _levelObjects.Remove(levelObject);
        }

        public LevelObject GetLevelObjectByTags(TagCollection tags)
        {
            // First object in registration order whose TagCollection.Contains(tags) holds; null
            // when none does.
            return _levelObjects.FirstOrDefault(levelObject => HasTags(levelObject, tags));
        }

        public void GetLevelObjectsByTags(TagCollection tags, ref List<LevelObject> levelObjects)
        {
            // The caller's list is cleared first and then filled, so it is reused rather than
            // allocated.
            levelObjects.Clear();
            levelObjects.AddRange(_levelObjects.Where(levelObject => HasTags(levelObject, tags)));
        }

        private static bool HasTags(LevelObject levelObject, TagCollection tags)
        {
            return levelObject != null && levelObject.TagCollection != null && levelObject.TagCollection.Contains(tags);
        }

        #endregion

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            // Once the level has stopped, later completions are ignored, so only the first outcome
            // counts.
            if (_stopped || levelConditionEvent.EventSubtype != LevelConditionEventType.Completed)
            {
                return;
            }

            // Lose conditions are checked first: such a completion ends the level with no
            // LevelWon.
            if (_levelConfig.LoseConditions.Contains(levelConditionEvent.Target))
            {
                Finish();
                return;
            }

            // Example: win conditions A and B; A completes while B is not, nothing happens; B then
            // completes, LevelWon and then LevelFinished go out.
            List<LevelCondition> winConditions = _levelConfig.WinConditions.ToList();
            if (winConditions.Contains(levelConditionEvent.Target) && winConditions.All(condition => condition.IsComplete))
            {
                Dispatch(LevelEventType.LevelWon);
                Finish();
            }
        }

        /// <summary>
        /// LevelFinished follows both wins and losses; for a win, LevelWon has already been sent
        /// just before it.
        /// </summary>
        private void Finish()
        {
            _stopped = true;
            Dispatch(LevelEventType.LevelFinished);
        }

        private void Dispatch(LevelEventType eventType)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(eventType, this));
        }
    }
}
