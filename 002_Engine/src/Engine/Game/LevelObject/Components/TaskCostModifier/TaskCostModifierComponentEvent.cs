/*
 * Event about a TaskCostModifierComponent, carrying its subtype and the component as target, both
 * set in the constructor.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    using Belmera.Common.Events;

    public class TaskCostModifierComponentEvent : BaseEvent<TaskCostModifierComponentEventType, TaskCostModifierComponent>
    {
        public TaskCostModifierComponentEvent(TaskCostModifierComponentEventType eventSubtype,
            TaskCostModifierComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
