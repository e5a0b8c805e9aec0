/*
 * Reacts to its own level object's state changes: when the new state is in the configured list,
 * each found wall target is switched to its caught state and the shared shoot handler fires once
 * per target.
 */
using Level.Gizborn;
using Belmera.Game.LevelObject;
using UnityEngine;

public class CatapultaEpics_lvl_18_Gizborn : BaseGizborn
{
    [SerializeField]
    [StatesListSelector]
    private LevelObjectStatesList statesActions;

    protected override void CurrentLevelObject(LevelObjectEvent levelObjectEvent)
    {
        base.CurrentLevelObject(levelObjectEvent);
        if (levelObjectEvent.Target != _levelObject) return;

        if (statesActions.Contains(levelObjectEvent.Target.CurrentStateName))
        {
            for (var i = 0; i < _listTargets.Count; i++)
            {
                _listTargets[i].SelectStateCatched();
            
                BaseGizborn.GizbornShootHandler?.Invoke();
            }
        }
    }

    /// <summary>
    /// Ignores T and always searches for WallEpics_lvl_18_Target.
    /// </summary>
    protected override void FindTarget<T>()
    {
        base.FindTarget<WallEpics_lvl_18_Target>();
    }
}
