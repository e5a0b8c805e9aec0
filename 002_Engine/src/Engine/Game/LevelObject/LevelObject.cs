/*
 * Holds a level object's named states and performs state switches. Setting CurrentStateName first
 * deactivates the object's BaseComponents, if a state was applied before. It then swaps in the
 * matching LevelObjectState, activates every component for the new name, completes activation on
 * all of them, and raises State_Enter and StateChanged along the way. Enabling and disabling
 * register and unregister the object with the level. Mouse messages are forwarded as level mouse
 * events unless the level ignores the mouse. Components such as the worker and nav graph agent
 * react to its StateChanged event.
 */
namespace Belmera.Game.LevelObject
{
    using System.Collections.Generic;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using Belmera.Utils.Tags;
    using Components;
    using Level;
    using TaskManagement;
    using UnityEngine;

    [DisallowMultipleComponent]
    public class LevelObject : MonoBehaviour
    {
        #region [ Inspector properties ]

        [SerializeField] List<LevelObjectState> _states = new List<LevelObjectState>();
        /// <summary>
        /// This is the inspector's starting state. Start applies it only if nothing has set a state
        /// before then.
        /// </summary>
        [SerializeField] [StatesListSelector] string _currentStateName;
        [SerializeField] TagCollection _tagCollection = new TagCollection();

        #endregion

        #region [ Fields ]

        private LevelObjectState _currentState;
        /// <summary>
        /// Stays false until the first SetState. It keeps components that were never activated from
        /// being deactivated, and it stops Start from reapplying the starting state.
        /// </summary>
        private bool _stateApplied;

        #endregion

        #region [ Properties ]

        public LevelObjectState CurrentState => _currentState;
        public TagCollection TagCollection => _tagCollection;

        /// <summary>The task queued on this object, set by the task manager.</summary>
        public TaskInQueue TaskInQueue { get; set; }

        public string CurrentStateName
        {
            get => _currentStateName;
            // The setter does not compare names, so assigning the current name reruns the whole
            // switch and raises its events again.
            set => SetState(value);
        }

        #endregion

        #region [ Unity messages ]

        private void Start()
        {
            // An empty starting name applies nothing. _currentState then stays null, and
            // GetStateNameAfterTask returns null.
            if (!_stateApplied && !string.IsNullOrEmpty(_currentStateName))
            {
                SetState(_currentStateName);
            }
        }

        private void OnEnable()
        {
            // OnAppear and OnDisappear are dispatched after the level's list is updated.
            SceneSingleton<Level>.Instance?.AddLevelObject(this);
            DispatchEvent(LevelObjectEventType.OnAppear);
        }

        private void OnDisable()
        {
            SceneSingleton<Level>.Instance?.RemoveLevelObject(this);
            DispatchEvent(LevelObjectEventType.OnDisappear);
        }

        private void OnMouseDown() => DispatchMouseEvent(LevelMouseEventType.MouseClick);
        private void OnMouseEnter() => DispatchMouseEvent(LevelMouseEventType.MouseEnter);
        private void OnMouseExit() => DispatchMouseEvent(LevelMouseEventType.MouseExit);
        private void OnMouseOver() => DispatchMouseEvent(LevelMouseEventType.MouseOver);

        #endregion

        public string GetStateNameAfterTask(Task task)
        {
            // Returns null before any state is applied, and for a task the state does not list.
            return _currentState?.GetStateNameAfterTask(task);
        }

        private LevelObjectState GetState(string stateName)
        {
            // The first state with that exact name wins, or null if there is none.
            return _states.Find(state => state.Name == stateName);
        }

        /// <summary>Announces a moment of the object (an animation event, a trigger) to the listeners.</summary>
        public void DispatchEvent(LevelObjectEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new LevelObjectEvent(eventType, this));
        }

        private void SetState(string stateName)
        {
            // The components are collected once, so the same set is deactivated and then
            // reactivated.
            BaseComponent[] components = GetComponents<BaseComponent>();
            if (_stateApplied)
            {
                foreach (BaseComponent component in components)
                {
                    component.DeactivateState();
                }
            }

            _stateApplied = true;
            // The name and state are updated before State_Enter, so listeners already see the new
            // name. Components are still those of the old state at that point.
            _currentStateName = stateName;
            // a state the object does not list offers no tasks
            _currentState = GetState(stateName) ?? new LevelObjectState();
            DispatchEvent(LevelObjectEventType.State_Enter);

            // Two passes: every component is activated before any one completes activation, so
            // completion code can rely on its sibling components already being in the new state.
            foreach (BaseComponent component in components)
            {
                component.ActivateState(stateName);
            }
            foreach (BaseComponent component in components)
            {
                component.CompleteActivation();
            }

            // Raised last, once all components are active. Listeners such as WorkerComponent and
            // NavGraphAgent recompute from the new state here.
            DispatchEvent(LevelObjectEventType.StateChanged);
        }

        private void DispatchMouseEvent(LevelMouseEventType eventType)
        {
            Level level = SceneSingleton<Level>.Instance;
            // With no level in the scene, mouse events are still dispatched. Only an existing
            // level with IgnoreMouse set drops them.
            if (level != null && level.IgnoreMouse)
            {
                return;
            }
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new LevelMouseEvent(eventType, this));
        }
    }
}
