/*
 * Activation registers the bonus with the scene's Level, runs the subclass hook and, for a
 * positive duration, counts time on a Level coroutine before deactivating itself. Deactivate
 * undoes these steps, and each step sends a BonusEvent. Being a ScriptableObject asset, its flags
 * outlast a scene.
 */
namespace Belmera.Game.Bonuses
{
    using System.Collections;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using Level;
    using UnityEngine;

    /// <summary>A level bonus: active for its duration (for good when the duration is zero) while the level runs.</summary>
    public class Bonus : ScriptableObject
    {
        #region [ Inspector properties ]

        [SerializeField] float _duration;

        #endregion

        #region [ Fields ]

        private bool _isActivate;
        private Coroutine _durationCoroutine;

        #endregion

        public float Duration => _duration;
        public bool IsActivate => _isActivate;

        public void Activate()
        {
            // A second Activate does nothing, so the Level receives the bonus only once.
            if (_isActivate)
            {
                return;
            }
            Dispatch(BonusEventType.Begin);
            _isActivate = true;
            Level level = SceneSingleton<Level>.Instance;
            level?.AddBonus(this);
            PerformActivation();
            Dispatch(BonusEventType.Start);
            // A ScriptableObject cannot run coroutines, so the countdown needs a Level to host it.
            // Without a Level, the bonus stays active until Deactivate is called.
            if (_duration > 0f && level != null)
            {
                _durationCoroutine = level.StartCoroutine(CountDuration(level));
            }
        }

        public void Deactivate()
        {
            if (!_isActivate)
            {
                return;
            }
            Level level = SceneSingleton<Level>.Instance;
            if (_durationCoroutine != null)
            {
                level?.StopCoroutine(_durationCoroutine);
                _durationCoroutine = null;
            }
            _isActivate = false;
            level?.RemoveBonus(this);
            PerformDeactivation();
            Dispatch(BonusEventType.Finish);
        }

        /// <summary>Forgets the activation without its hooks, when the level goes away.</summary>
        internal void ResetActivation()
        {
            _isActivate = false;
            _durationCoroutine = null;
        }

        protected virtual void PerformActivation()
        {
        }

        protected virtual void PerformDeactivation()
        {
        }

        private IEnumerator CountDuration(Level level)
        {
            float time = 0f;
            while (time < _duration)
            {
                yield return null;
                // Time passes only while the level is started and not paused. A 10-second bonus
                // paused for 3 seconds ends after about 13 real seconds.
                if (level.Started && !level.Paused)
                {
                    time += Time.deltaTime;
                    Dispatch(BonusEventType.Progress);
                }
            }
            // Cleared first so that Deactivate does not stop the coroutine that is calling it.
            _durationCoroutine = null;
            Deactivate();
        }

        private void Dispatch(BonusEventType eventType)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new BonusEvent(eventType, this));
        }
    }
}
