/*
 * Specialises the base gizborn handler for the trebuchet. When its own object reaches the check
 * state, it gathers targets and shows the danger marker if more than one is found; otherwise it
 * returns the gizborn's state. When the fire state ends, one random target is caught and the shoot
 * callback runs.
 */
using Level.Gizborn;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Gizborn
{
	public class GizbornTrebuchet : BaseGizborn
	{
		protected override void CurrentLevelObject(LevelObjectEvent levelObjectEvent)
		{
			base.CurrentLevelObject(levelObjectEvent);
			if (levelObjectEvent.Target != _levelObject) return;
			if (levelObjectEvent.Target.CurrentStateName == stateCheckTarget)
			{
					CalculateListTargets();
					if (_listTargets.Count > 1)
					{
						dangerSigh.SetActive(true);
						return;
					}
					else
					{
						ReturnStateGizborn();
					}
			}

			if (levelObjectEvent.Target.CurrentStateName == stateFireHeroes &&
			    levelObjectEvent.EventSubtype == LevelObjectEventType.STATE_END)
			{
				// The int Random.Range gives an index from 0 to Count-1 of the list filled by
				// CalculateListTargets.
				_listTargets[Random.Range(0, _listTargets.Count)].SelectStateCatched();
				GizbornShootHandler?.Invoke();
			}
		}
		
		protected override void FindTarget<T>()
		{
			// Target search is fixed to HeroesTarget, whatever type argument is passed.
			base.FindTarget<HeroesTarget>();
		}
	}
}
