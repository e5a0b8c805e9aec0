/*
 * State with no settings beyond the base component state.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    using System;

    [Serializable]
    public class TaskCostModifierComponentState : BaseComponentState<TaskCostModifierComponentStateType>
    {
    }
}
