/*
 * Runs a timed production cycle: a coroutine advances progress from 0 to 1 in 0.1-second steps,
 * calls the subclass's Produce when progress reaches 1, and copies progress and the speed
 * multiplier into optional Animator floats. Activation starts the cycle once the level has
 * started. Deactivation stops it and resets progress. StartProducing stops any running cycle
 * first, so only one runs at a time. SpeedModifier is 0 until a subclass sets it, and progress
 * does not move before then.
 */
namespace Belmera.Game.LevelObject.Components.Producer
{
    using System.Collections;
    using Belmera.Common.AnimationBehaviours;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using Belmera.Utils.Cache;
    using Level;
    using UnityEngine;

    public abstract class BaseProducerComponent<T> : BaseComponent<T, BaseProducerComponentStateType> where T : BaseProducerComponentState
    {
        #region [ Inspector properties ]

        /// <summary>
        /// Animator parameter names. Either may be empty, and then the matching SetFloat is
        /// skipped.
        /// </summary>
        [SerializeField] [AnimatorParameterSelector] private string _animatorProgressParameter;
        [SerializeField] [AnimatorParameterSelector] private string _animatorSpeedBonusParameter;

        #endregion

        #region [ Fields ]

        private Animator _animator;
        private float _speedModifier;
        private Coroutine _producingCoroutine;
        private float _progress;
        private float _lastStepTime;

        #endregion

        #region [ Properties ]

        public float Progress => _progress;
        protected float SpeedModifier
        {
            get => _speedModifier;
            set => _speedModifier = value;
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();
            _animator = LevelObject.GetComponent<Animator>();
        }

        protected override void ActivateCurrentState()
        {
            // Production starts at once only if a Level exists and has started. Otherwise the
            // first CellCreated event starts it. The listener stays registered until deactivation,
            // so each later CellCreated restarts the cycle from zero.
            if (SceneSingleton<Level>.Instance == null || !SceneSingleton<Level>.Instance.Started)
            {
                SceneSingleton<EventManager>.Instance?.AddEventListener<LevelEvent>(OnLevelEvent);
            }
            else
            {
                StartProducing();
            }
        }

        private void OnLevelEvent(LevelEvent levelEvent)
        {
            if (levelEvent.EventSubtype == LevelEventType.CellCreated)
            {
                StartProducing();
            }
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);

            StopProducing();
            _progress = 0;
            UpdateAnimatorProgressParameter();
        }

        protected abstract void Produce();
        protected abstract void DispatchUpdateEvent();

        protected virtual void RefreshResultSpeedBonus()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorSpeedBonusParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _speedModifier);
            }
        }

        protected virtual void StartProducing()
        {
            StopProducing();
            _progress = 0;
            _producingCoroutine = StartCoroutine(Producing());
        }

        protected void StopProducing()
        {
            if (_producingCoroutine == null)
            {
                return;
            }
            StopCoroutine(_producingCoroutine);
            _producingCoroutine = null;
        }

        private IEnumerator Producing()
        {
            WaitForSeconds waitForTime = new WaitForSeconds(.1f);
            _lastStepTime = Time.time;
            while (true)
            {
                yield return waitForTime;

                // dt is measured from the previous step rather than assumed to be 0.1, so a late
                // step still adds its real elapsed time.
                float dt = Time.time - _lastStepTime;
                _lastStepTime = Time.time;
                if (CurrentState == null)
                {
                    continue;
                }
                // Example: with Time 5, modifier 2, timeScale 1 and dt 0.1, each step adds 0.1 / 5
                // × 2 = 0.04, so Produce fires after 25 steps, about 2.5 seconds. A timeScale of 3
                // triples each step, while a timeScale below 1 leaves the factor at 1.
                _progress += dt * (Time.timeScale > 1f ? Time.timeScale : 1f) / CurrentState.Time * _speedModifier;
                DispatchUpdateEvent();
                if (_progress >= 1f)
                {
                    // Produce runs before the reset, and a subclass may stop or restart production
                    // from inside it. A OneTimeProducing state or a cleared state ends the loop
                    // after one product.
                    Produce();

                    _progress = 0;
                    if (CurrentState == null || CurrentState.StateType == BaseProducerComponentStateType.OneTimeProducing)
                    {
                        break;
                    }
                }
                UpdateAnimatorProgressParameter();
            }
        }

        private void UpdateAnimatorProgressParameter()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), _progress);
            }
        }
    }
}
