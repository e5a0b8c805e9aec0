/*
 * A generic base that ties a component to its object's states. ActivateState looks up the
 * inspector entry whose name matches the state. CompleteActivation follows once every component
 * has done so, and DeactivateState comes before the state is left. Subclass hooks run only while
 * an entry matched, so a component with no entry for a state stays inactive in it.
 */
namespace Belmera.Game.LevelObject.Components
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>A component of a level object that follows the object's states.</summary>
    public abstract class BaseComponent : MonoBehaviour
    {
        /// <summary>
        /// Internal, so only code in this assembly drives state changes.
        /// </summary>
        internal abstract void ActivateState(string stateName);
        internal abstract void CompleteActivation();
        internal abstract void DeactivateState();
    }

    public abstract class BaseComponent<TState, TStateType> : BaseComponent
        where TState : BaseComponentState<TStateType>
        where TStateType : struct
    {
        #region [ Inspector properties ]

        [SerializeField] List<TState> _states = new List<TState>();

        #endregion

        #region [ Fields ]

        private LevelObject _levelObject;
        private TState _currentState;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Looked up lazily as well, so it works even before Awake has run.
        /// </summary>
        public LevelObject LevelObject => _levelObject != null ? _levelObject : _levelObject = GetComponent<LevelObject>();
        public TState CurrentState => _currentState;
        public bool Active => _currentState != null;
        protected IReadOnlyList<TState> States => _states;

        #endregion

        protected virtual void Awake()
        {
            _levelObject = GetComponent<LevelObject>();
        }

        protected virtual void OnDestroy()
        {
            // Destroying the component counts as leaving its state, so subclasses stop what they
            // started.
            DeactivateState();
        }

        /// <summary>The component's settings for its current state are set: start what they ask.</summary>
        protected abstract void ActivateCurrentState();

        /// <summary>Every component of the object has activated its state.</summary>
        protected abstract void OnActivationComplete();

        /// <summary>The current state is about to be left: stop what it started.</summary>
        protected abstract void DeactivateCurrentState();

        internal override void ActivateState(string stateName)
        {
            // Takes the first entry with a matching name. This overwrites the current state
            // without calling its deactivation hook, so callers call DeactivateState first.
            _currentState = _states.Find(state => state.StateName == stateName);
            if (_currentState != null)
            {
                ActivateCurrentState();
            }
        }

        internal override void CompleteActivation()
        {
            if (_currentState != null)
            {
                OnActivationComplete();
            }
        }

        internal override void DeactivateState()
        {
            if (_currentState == null)
            {
                return;
            }
            DeactivateCurrentState();
            // Cleared after the hook so that DeactivateCurrentState can still read CurrentState.
            _currentState = null;
        }
    }
}
