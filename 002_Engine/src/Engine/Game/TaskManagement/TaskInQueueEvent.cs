/*
 * Carries a task manager event: its subtype and the queued task it concerns, both set at
 * construction.
 */
namespace Belmera.Game.TaskManagement
{
    using Belmera.Common.Events;

    public class TaskInQueueEvent : BaseEvent<TaskManagerEventType, TaskInQueue>
    {
        public TaskInQueueEvent(TaskManagerEventType eventSubtype, TaskInQueue target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
