/*
 * Target type that CatapultaEpics_lvl_18_Gizborn searches for; level state events are passed on to
 * the base target handling.
 */
using Level.Gizborn;
using Belmera.Game.LevelObject;
using UnityEngine;

public class WallEpics_lvl_18_Target : BaseGizbornTarget
{
    [SerializeField]
    [StatesListSelector]
    private LevelObjectStatesList statesActions;

    protected override void CurrentLevelState(LevelObjectEvent levelObjectEvent)
    {
        base.CurrentLevelState(levelObjectEvent);
        
        statesActions.Contains(levelObjectEvent.Target.CurrentStateName);
    }
}
