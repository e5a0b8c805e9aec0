/*
 * Base behaviour for a level object that picks targets from the scene, leaves out busy ones and
 * drives its own state from level-object events. Start subscribes to LevelObjectEvent and to the
 * static OnUpdateTargets, then fills the target array. Every target's Start raises
 * OnUpdateTargets, so each live gizborn rescans when a target appears. Subclasses call
 * CalculateListTargets to build the list of free targets and ReturnStateGizborn to switch the
 * object back to its return state.
 */
using System;
using System.Collections.Generic;
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Gizborn
{
    public class BaseGizborn : MonoBehaviour
    {
        /// <summary>
        /// Static hook that subclasses raise after a target has been caught; all instances share
        /// it.
        /// </summary>
        public static Action GizbornShootHandler;
        /// <summary>
        /// Static event raised by each target's Start; every gizborn subscribes in Start and
        /// rescans through UpdateTargets.
        /// </summary>
        public static Action OnUpdateTargets;
        [SerializeField][StatesListSelector]
        protected string stateFireHeroes;
        [SerializeField][StatesListSelector]
        protected string stateCheckTarget;
        [SerializeField][StatesListSelector]
        private string stateReturn;
        [SerializeField][StatesListSelector]
        private LevelObjectStatesList stateClosedDanger;
        [SerializeField] protected GameObject dangerSigh;
            
        /// <summary>
        /// Snapshot from the last FindTarget scan; CalculateListTargets copies from it, so a new
        /// target is seen only after a rescan.
        /// </summary>
        protected BaseGizbornTarget[] _arrayTargets;
        protected List<BaseGizbornTarget> _listTargets;
        
        protected LevelObject _levelObject;
        
        protected virtual void Start()
        {
            EventManager.Instance.AddEventListener<LevelObjectEvent>(CurrentLevelObject);
            OnUpdateTargets += UpdateTargets;
            
            _levelObject = GetComponent<LevelObject>();
            _listTargets = new List<BaseGizbornTarget>();
            
            FindTarget<BaseGizbornTarget>();
        }

        protected virtual void OnDestroy()
        {
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(CurrentLevelObject);
            // Without this the static delegate would keep referencing the destroyed instance and
            // keep calling UpdateTargets on it.
            OnUpdateTargets -= UpdateTargets;
        }
        
        protected virtual void CurrentLevelObject(LevelObjectEvent levelObjectEvent)
        {
            // Events for every level object arrive here; only changes to this object's state
            // matter.
            if (levelObjectEvent.Target != _levelObject) return;
            // Hides the danger sign when this object enters any state in stateClosedDanger; the
            // subclasses show it again.
            if (stateClosedDanger.Contains(levelObjectEvent.Target.CurrentStateName))
            {
                dangerSigh.SetActive(false);
            }
        }
        
        /// <summary>
        /// T chooses which target subtype is collected; subclasses override this, ignore T and call
        /// the base with a concrete type.
        /// </summary>
        protected virtual void FindTarget<T>() where T : BaseGizbornTarget
        {
            var foundTargets = FindObjectsOfType<T>();
            _arrayTargets = new BaseGizbornTarget[foundTargets.Length];
            
            for (var i = 0; i < _arrayTargets.Length; i++)
            {
                _arrayTargets[i] = foundTargets[i];
            }
        }

        protected void ReturnStateGizborn()
        {
            _levelObject.CurrentStateName = stateReturn;
        }

        protected void CalculateListTargets()
        {
            _listTargets.Clear();
            _listTargets.AddRange(_arrayTargets);
            // Walks backward so RemoveAt does not shift entries that are still to be checked; e.g.
            // with 3 targets and index 2 busy, removing it leaves indexes 0 and 1 in place.
            for (var i = _listTargets.Count - 1; i >= 0; i--)
            {
                if (_listTargets[i].IsCalculateBusy())
                {
                    _listTargets.RemoveAt(i);
                }
            }
        }
        
        private void UpdateTargets()
        {
            FindTarget<BaseGizbornTarget>();
        }
    }
}
