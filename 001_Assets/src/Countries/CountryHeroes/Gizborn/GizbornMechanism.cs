/*
 * Drives a timed "processing, then fire" cycle for the level object on the same GameObject, driven
 * by that object's state names. OnLevelObjectEvent ignores events for any other object. When the
 * object enters "Processing" and at least one target is in an acceptable state, it starts a timer.
 * Update advances the timer, broadcasts progress, and at the end sets the object to "Fire". A
 * later "Fired" state switches one acceptable target, searched round-robin, into _targetStateName.
 * Targets come from the inspector array, or, when that array is empty, from objects found by tag
 * on every event.
 */
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Level.Gizborn
{
    public class GizbornMechanism : MonoBehaviour
    {
        public enum GizbornMechanismState
        {
            Idle,
            Processing
        };

        [SerializeField] private LevelObject[] _targets;
        [SerializeField] private string[] _targetAcceptableStateNames;
        [SerializeField] private string _targetStateName;
        [SerializeField] private float _processingTime;
        [SerializeField] private string _targetTag;

        private int _currentTargetIndex;
        private GizbornMechanismState _state = GizbornMechanismState.Idle;
        private float _currentStateTime;
        private LevelObject _gizborn;

        public GizbornMechanismState State => _state;
        public LevelObject Gizborn => _gizborn;
        /// <summary>
        /// Fraction of the processing time elapsed, for example 1.5 s of 3 s gives 0.5; it can
        /// exceed 1 in the frame that passes the limit.
        /// </summary>
        public float Ratio => _currentStateTime / _processingTime;

        private void Start()
        {
            _currentTargetIndex = 0;
            _currentStateTime = 0;
            _state = GizbornMechanismState.Idle;
            // Only events whose Target is this component are handled, so the mechanism must sit on
            // a GameObject that has a LevelObject.
            _gizborn = GetComponent<LevelObject>();
        }

        private void OnEnable()
        {
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnDisable()
        {
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != _gizborn)
            {
                return;
            }
            var targets = _targets;
            // With no inspector targets, the tagged objects are looked up again on each event and
            // a new random start index is drawn; the int Random.Range excludes its upper bound, so
            // the index is 0 to Length-1, or 0 when none are found.
            if (targets.Length == 0)
            {
                targets = GameObject.FindGameObjectsWithTag(_targetTag)
                    .Select(go => go.GetComponent<LevelObject>())
                    .Where(lo => lo != null).ToArray();
                _currentTargetIndex = Random.Range(0, targets.Length);
            }

            // The timer starts only on the transition into processing, so repeated "Processing"
            // events do not reset it.
            if (_gizborn.CurrentStateName == "Processing" &&
                _state != GizbornMechanismState.Processing)
            {
                if (targets.Any(target => _targetAcceptableStateNames.Contains(target.CurrentStateName)))
                {
                    _currentStateTime = 0;
                    _state = GizbornMechanismState.Processing;
                    EventManager.Instance.DispatchEvent(new GizbornMechanismEvent(GizbornMechanismEventType.Processing, _gizborn));
                    return;
                }
                else
                {
                    // When no target is ready, the object is sent back to "Idle" without starting
                    // the timer.
                    _gizborn.CurrentStateName = "Idle";
                    return;
                }
            }
            else if (_gizborn.CurrentStateName != "Processing")
            {
                // Any other state name puts the internal state back to Idle, which stops Update
                // from counting.
                _state = GizbornMechanismState.Idle;
            }

            if (_gizborn.CurrentStateName == "Fired")
            {
                _gizborn.CurrentStateName = "Idle";
                if (targets.Length == 0)
                {
                    return;
                }
                var targetIndex = _currentTargetIndex;
                // Scans from the start index and wraps. With 3 targets, start 1 and only target 0
                // acceptable, it checks 1 and 2, wraps to 0 and stops there. If it returns to the
                // start index, no target is changed.
                while (!_targetAcceptableStateNames.Contains(targets[targetIndex].CurrentStateName))
                {
                    targetIndex++;
                    if (targetIndex == targets.Length)
                    {
                        targetIndex = 0;
                    }

                    if (targetIndex == _currentTargetIndex)
                    {
                        return;
                    }
                }

                // Each "Fired" event switches at most one target.
                targets[targetIndex].CurrentStateName = _targetStateName;
            }
        }


        private void Update()
        {
            if (_state != GizbornMechanismState.Processing)
            {
                return;
            }

            _currentStateTime += Time.deltaTime;
            EventManager.Instance.DispatchEvent(new GizbornMechanismEvent(GizbornMechanismEventType.Update, _gizborn));

            if (_currentStateTime >= _processingTime)
            {
                // _state is not changed here, so "Fire" is set and the Fire event is sent on every
                // frame until an event reports a state name other than "Processing".
                _gizborn.CurrentStateName = "Fire";
                EventManager.Instance.DispatchEvent(new GizbornMechanismEvent(GizbornMechanismEventType.Fire, _gizborn));
            }
        }
    }
}
