/*
 * Marks a level object as something a gizborn can pick, and tracks whether it has already been
 * taken. Start caches the object's components and the NavGraphPoint of the object tagged
 * HeroesFlag, then raises the update hooks so gizborns and sentinels rescan. SelectStateCatched
 * sets the busy flag and the action state, and the flag clears when the object reaches a state in
 * statesCheckChange.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Gizborn
{
    public class BaseGizbornTarget : MonoBehaviour
    {
        [SerializeField][StatesListSelector]
        private string stateAction;
        [SerializeField][StatesListSelector]
        private LevelObjectStatesList statesCheckChange;
        
        private NavGraphPoint _basePoint;
        private WorkComponent _workComponent;
        private LevelObject _levelObject;
        
        /// <summary>
        /// Set by SelectStateCatched and cleared in CurrentLevelState; it stops a target from being
        /// picked twice.
        /// </summary>
        private bool _isBusy;

        protected virtual void Start()
        {
            EventManager.Instance.AddEventListener<LevelObjectEvent>(CurrentLevelState);
            
            _levelObject = GetComponent<LevelObject>();
            _workComponent = GetComponent<WorkComponent>();
            _basePoint = GameObject.FindGameObjectWithTag("HeroesFlag").GetComponent<NavGraphPoint>();

            BaseGizborn.OnUpdateTargets?.Invoke();
            Sentinels.SentinelsBase.onUpdate?.Invoke();
        }

        protected virtual void OnDestroy()
        {
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(CurrentLevelState);
        }

        /// <summary>
        /// True means unavailable: the WorkComponent is missing, the target is already caught, or
        /// there is no free waypoint on the flag point's affected edges.
        /// </summary>
        public bool IsCalculateBusy()
        {
            if (_workComponent == null)
            {
                Debug.LogError("Not _workComponent");
                return true;
            }
            if (_isBusy) return true;
            return _workComponent.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges).point == null;
        }

        public virtual void SelectStateCatched()
        {
            _isBusy = true;
            _levelObject.CurrentStateName = stateAction;
        }
        
        /// <summary>
        /// Empty hook that runs after the busy flag clears; subclasses may override it.
        /// </summary>
        protected virtual void ChangeCatched()
        {
        }
        
        protected virtual void CurrentLevelState(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != _levelObject) return;
            if (statesCheckChange.Contains(levelObjectEvent.Target.CurrentStateName))
            {
                _isBusy = false;
                ChangeCatched();
            }
        }
        
    }
}
