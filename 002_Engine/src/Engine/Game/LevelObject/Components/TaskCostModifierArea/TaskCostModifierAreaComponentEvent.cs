/*
 * Event raised by a TaskCostModifierAreaComponent, for example Modified once its costs are
 * applied, with the area component as target.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    using Belmera.Common.Events;

    public class TaskCostModifierAreaComponentEvent : BaseEvent<TaskCostModifierAreaComponentEventType, TaskCostModifierAreaComponent>
    {
        public TaskCostModifierAreaComponentEvent(TaskCostModifierAreaComponentEventType eventSubtype, TaskCostModifierAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
