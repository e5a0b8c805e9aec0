/*
 * Applies slowdown bonuses to level objects in a sentinel's zone while its own object is in a
 * working state, re-evaluating every frame. Each pass refreshes the zone, activates each bonus
 * that matches some object in it and deactivates the rest. An undo state stops the loop and
 * deactivates every bonus.
 */
using System.Collections;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Sentinels
{
    
    public class SentinelsSlowdown : SentinelsBase
    {
        [SerializeField] private LevelObjectBonus[] bonuses;
        
        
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
	        if (levelObjectStateToWork.Contains(levelObjectEvent.Target.CurrentStateName))
	        {
		        StartCoroutine(CheckZone());
		        return;
	        }

	        if (levelObjectStateUndoAction.Contains(levelObjectEvent.Target.CurrentStateName))
	        {
		        StopAllCoroutines();
		        // Stopping the coroutine alone would leave on any bonuses the last pass activated,
		        // so they are switched off here.
		        for (int i = 0; i < bonuses.Length; i++)
		        {
			        bonuses[i].Deactivate();
		        }
	        }
        }

        protected override void RewardAction()
        {
	        // An empty zone switches all bonuses off and leaves the indicator untouched.
	        if (_levelObjectsEntersZone.Length == 0)
	        {
		        for (int i = 0; i < bonuses.Length; i++)
		        {
			        bonuses[i].Deactivate();
		        }
		        return;
	        }

	        _iconIndicator.IsIndicator = true;
	        // The working copy lets a bonus that matched once be removed, so later objects cannot
	        // deactivate it. Example with objects A and B and bonuses X and Y, where only X
	        // matches A: pass i = 0 activates X and removes it and keeps Y; pass i = 1 is the
	        // last, Y does not match B, so Y is deactivated.
	        var newBonuses = bonuses.ToList();
	        for (int i = 0; i < _levelObjectsEntersZone.Length; i++)
	        {
		        // Iterating backwards means removing entry j does not shift entries not yet
		        // visited.
		        for (int j = newBonuses.Count - 1; j >= 0; j--)
		        {
			        if (newBonuses[j].IsCheckActivateStateLevelObject(_levelObjectsEntersZone[i]))
			        {
				        if (!newBonuses[j].IsActivate)
				        {
					        newBonuses[j].Activate();
				        }
				        newBonuses.Remove(newBonuses[j]);
			        }
			        else if (i == _levelObjectsEntersZone.Length - 1)
			        {
				        // no object in the zone matches this bonus
				        newBonuses[j].Deactivate();
			        }
		        }
	        }
        }
        
        private IEnumerator CheckZone()
        {
	        while (true)
	        {
		        GetLevelObject();
		        RewardAction();
		        yield return null;
	        }
        }
    }
}
