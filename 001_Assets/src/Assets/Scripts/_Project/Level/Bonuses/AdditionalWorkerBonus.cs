/*
 * Bonus asset that spawns one extra worker when activated and sends it away once deactivation
 * finds it idle. Activation instantiates the prefab under the parent of the object tagged
 * HeroesStart, places it at that object's position and sets its state to RunToBase. Deactivation
 * starts listening for level object events and checks the worker at once. When the worker is in
 * the Idle state, listening stops, its state becomes FinishRun and the reference is dropped.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Bonuses
{
    [CreateAssetMenu(menuName = "CountryHeroes/Bonus/Additional worker bonus")]
    public class AdditionalWorkerBonus : Bonus
    {
        [SerializeField] private GameObject _workerPrefab = default;
        private Transform _startPoint;
        private LevelObject _workerInstance;

        protected override void PerformActivation()
        {
            base.PerformActivation();
            // The start point is kept on the asset after the first tag lookup and is looked up
            // again only when the cached reference is null.
            if (_startPoint == null)
            {
                _startPoint = GameObject.FindGameObjectWithTag("HeroesStart").transform;
            }

            _workerInstance = Instantiate(_workerPrefab, _startPoint.parent).GetComponent<LevelObject>();
            _workerInstance.transform.position = _startPoint.position;
            _workerInstance.CurrentStateName = "RunToBase";
        }

        protected override void PerformDeactivation()
        {
            base.PerformDeactivation();
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Checked immediately because the worker may already be Idle before any state change
            // arrives.
            CheckIfCanDisappear();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != _workerInstance ||
                levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged)
                return;

            CheckIfCanDisappear();
        }

        private void CheckIfCanDisappear()
        {
            if (_workerInstance == null || _workerInstance.CurrentStateName != "Idle")
                return;

            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            _workerInstance.CurrentStateName = "FinishRun";
            // With the reference cleared, later events about the old worker fail the target check
            // and are ignored.
            _workerInstance = null;
        }
    }
}
