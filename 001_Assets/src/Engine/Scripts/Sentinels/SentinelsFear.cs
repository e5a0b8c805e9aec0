/*
 * Makes a sentinel scare off level objects. While its own object is in a working state, it checks
 * its zone every 0.2 s and cancels the tasks that objects in the zone have queued but not yet
 * started. An undo state stops that checking. Zone contents, state lists and the icon indicator
 * are inherited members.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Sentinels
{
    public class SentinelsFear : SentinelsBase
    {
	    protected override void Start()
	    {
		    SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(CurrentEventLevelObject);
		    base.Start();
        }

	    protected override void OnDestroy()
	    {
		    base.OnDestroy();
		    SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(CurrentEventLevelObject);
        }

	    private void CurrentEventLevelObject(LevelObjectEvent levelObjectEvent)
	    {
            if (levelObjectEvent.Target != _levelObject)
                return;
		    // A state listed in both lists counts as working, because the return skips the undo
		    // check. StopAllCoroutines also ends every other coroutine on this component.
		    if (levelObjectStateToWork.Contains(levelObjectEvent.Target.CurrentStateName))
		    {
			    StartCoroutine(CheckZone());
			    return;
		    }
		    
		    if (levelObjectStateUndoAction.Contains(levelObjectEvent.Target.CurrentStateName))
		    {
			    StopAllCoroutines();
            }
	    }

        protected override void RewardAction()
        {
            for (int i = 0; i < _levelObjectsEntersZone.Length; i++)
            {
                // Only tasks still waiting in the queue are cancelled, and work already begun
                // keeps running. Each cancel turns the indicator on.
                TaskInQueue levelObjectTask = _levelObjectsEntersZone[i].TaskInQueue;
                if (levelObjectTask != null && !levelObjectTask.IsStartedWork)
                {
                    SceneSingleton<TaskManager>.Instance.CancelTask(levelObjectTask);
                    _iconIndicator.IsIndicator = true;
                }
            }
        }
        
        private IEnumerator CheckZone()
        {
	        while (true)
	        {
		        GetLevelObject();
		        RewardAction();
		        yield return new WaitForSeconds(0.2f);
	        }
        }
    }
}
