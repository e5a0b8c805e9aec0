/*
 * Spawns the prefabs listed in the current state each time the base production cycle completes.
 * Unless the state type says otherwise, it then waits until every spawned object reports Disabled
 * before starting the next cycle. On activation it resolves an optional spawn point (the nearest
 * object tagged NearestPointTag) and an optional base point (the first object tagged BasePointTag
 * that has a NavGraphPoint), and recomputes its speed from level bonuses. If both points exist but
 * the nav graph has no path between them, a cycle spawns nothing and restarts. Progress and
 * results are announced as ObjectProducerEvents.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    using System.Collections.Generic;
    using Bonuses;
    using Bonuses.LevelObjectBonuses.Speed;
    using Belmera.Common.Events;
    using NavGraph;
    using Belmera.Utils.Singleton;
    using Level;
    using UnityEngine;

    [DisallowMultipleComponent]
    public class ObjectProducerComponent : BaseProducerComponent<ObjectProducerComponentState>
    {
        /// <summary>
        /// Spawned objects still counted as alive. A Disabled event removes one, and an emptied set
        /// can restart production.
        /// </summary>
        private HashSet<GameObject> _producedObjects;

        private NavGraphPoint _basePosition;
        private NavGraphPoint _outPosition;

        public ObjectProducerComponentState ComponentState => CurrentState;

        public IEnumerable<ProducedObjectDescription> ObjectsToBeProduced()
        {
            return CurrentState?.Objects;
        }

        protected override void Awake()
        {
            base.Awake();
            _producedObjects = new HashSet<GameObject>();
            _outPosition = null;
        }

        protected override void ActivateCurrentState()
        {
            // The base call may already start the coroutine, but its first step comes 0.1 seconds
            // later, after the points and speed below are set.
            base.ActivateCurrentState();

            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);

            _producedObjects.Clear();

            // Nearest-point search: among points at distances 4, 2 and 7, the one at 2 wins. On a
            // tie, the earlier point is kept.
            if (!string.IsNullOrEmpty(CurrentState.NearestPointTag))
            {
                GameObject[] nearestPoints = GameObject.FindGameObjectsWithTag(CurrentState.NearestPointTag);
                float minDistanceToPoint = float.MaxValue;
                foreach (GameObject point in nearestPoints)
                {
                    float distance = Vector3.Distance(point.transform.position, transform.position);
                    if (!(distance < minDistanceToPoint))
                    {
                        continue;
                    }
                    minDistanceToPoint = distance;
                    _outPosition = point.GetComponent<NavGraphPoint>();
                }
            }
            if (!string.IsNullOrEmpty(CurrentState.BasePointTag))
            {
                foreach (GameObject point in GameObject.FindGameObjectsWithTag(CurrentState.BasePointTag))
                {
                    _basePosition = point.GetComponent<NavGraphPoint>();
                    if (_basePosition != null)
                    {
                        break;
                    }
                }
            }
            // Needed before the first step: SpeedModifier starts at 0 and multiplies every
            // progress step.
            RefreshResultSpeedBonus();
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            // Disable is dispatched after the base has stopped the cycle and before the listeners
            // are removed.
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.Disable, this));

            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }
        
        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is ObjectProducerSpeedBonus speedBonus) || speedBonus == null || !speedBonus.IsLevelObjectAffected(LevelObject))
            {
                return;
            }

            RefreshResultSpeedBonus();
        }

        protected override void RefreshResultSpeedBonus()
        {
            // Rebuilding from 1 each time lets a bonus that no longer applies drop out; two
            // matching bonuses of 1.5 and 2 give 3. Without a Level the result stays 1 and the
            // animator is not updated.
            SpeedModifier = 1f;

            if (SceneSingleton<Level>.Instance == null)
            {
                return;
            }

            foreach (ObjectProducerSpeedBonus speedBonus in SceneSingleton<Level>.Instance.GetBonuses<ObjectProducerSpeedBonus>())
            {
                if (!speedBonus.IsLevelObjectAffected(LevelObject))
                {
                    continue;
                }

                SpeedModifier *= speedBonus.SpeedModifier;
            }

            base.RefreshResultSpeedBonus();
        }

        protected override void StartProducing()
        {
            base.StartProducing();
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.StartProduce, this));
        }

        protected override void Produce()
        {
            int positionIdx = 0;
            if (_outPosition != null && _basePosition != null)
            {
                float path = SceneSingleton<NavGraph>.Instance.GetPath(_outPosition.AffectedEdges, _basePosition.AffectedEdges);
                // A path length of float.MaxValue or more means the base point cannot be reached.
                // The cycle then reports Produced, spawns nothing and starts again at once.
                if (path >= float.MaxValue)
                {
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.Produced, this));
                    StopProducing();
                    _producedObjects.Clear();
                    StartProducing();
                    return;
                }
            }

            foreach (ProducedObjectDescription producedObjectDescription in CurrentState.Objects)
            {
                GameObject singleProducedObject = Instantiate(producedObjectDescription.ProducedObject, transform.parent, false);

                // With an out point, every object spawns there. Otherwise positions are used in
                // turn and wrap around, so three objects over two positions use indices 0, 1, 0;
                // Positions must then hold at least one entry.
                singleProducedObject.transform.position = _outPosition == null ? CurrentState.Positions[positionIdx].position : _outPosition.transform.position;
                _producedObjects.Add(singleProducedObject);

                LevelObject producedLevelObject = singleProducedObject.GetComponent<LevelObject>();

                if (producedLevelObject != null)
                {
                    // The state name is applied only when the prefab carries a LevelObject.
                    producedLevelObject.CurrentStateName = producedObjectDescription.LevelObjectStateName;
                }
                positionIdx++;
                if (positionIdx >= CurrentState.Positions.Count)
                {
                    positionIdx = 0;
                }
            }

            SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.Produced, this));
            StopProducing();

            // Only ContinuousProducingWithoutWaitGathering restarts here. Other types stay stopped
            // until OnLevelObjectEvent sees every spawned object disabled, and OneTimeProducing
            // never restarts.
            if (CurrentState?.StateType != BaseProducerComponentStateType.ContinuousProducingWithoutWaitGathering)
            {
                return;
            }
            _producedObjects.Clear();
            StartProducing();
        }

        protected override void DispatchUpdateEvent()
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.UpdateProgress, this));
        }

        /// <summary>
        /// Only Disabled events for objects this producer spawned count. When the last one goes, a
        /// producer whose state is not OneTimeProducing starts a new cycle.
        /// </summary>
        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.Disabled)
            {
                return;
            }

            if (!_producedObjects.Contains(levelObjectEvent.Target.gameObject))
            {
                return;
            }

            _producedObjects.Remove(levelObjectEvent.Target.gameObject);
            if (_producedObjects.Count == 0 && CurrentState != null && CurrentState.StateType != BaseProducerComponentStateType.OneTimeProducing)
            {
                StartProducing();
            }
        }
    }
}
