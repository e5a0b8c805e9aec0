/*
 * Switches a level object to a named state when a watched task reaches a chosen phase on this
 * object. It listens to queued-task events while enabled, and whenTaskStarted decides whether the
 * start or the finish subtype counts. The event's task must match turnOff, and its target must be
 * this GameObject, before targetObject's CurrentStateName is set to state.
 */
using DevHelper;
using Level;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using Task = Belmera.Game.TaskManagement.Task;
using TaskManagerEventType = Belmera.Game.TaskManagement.TaskManagerEventType;

public class SwitcherComponent : MonoBehaviour
{
    [Header("Отслеживаемая задача")]
    [SerializeField] private Task turnOff;
    [SerializeField] private bool whenTaskStarted;
    [Header("Целевой объект")] [SerializeField]
    private LevelObject targetObject;
    [Header("Состояние, в которое нужно переключить объект")][SerializeField] private string state = "Idle 2";

    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
    {
        // Exactly one subtype qualifies: started when the flag is set, and finished otherwise.
        if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskFinished && !whenTaskStarted
                                                                              || taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskStarted && whenTaskStarted)
        {
            if (taskInQueueEvent.Target.Task == turnOff)
            {
                TurnOff(taskInQueueEvent.Target);
            }
        }
    }

    private void TurnOff(TaskInQueue taskInQueue)
    {
        if (taskInQueue.Target.gameObject == gameObject)
        {
            targetObject.CurrentStateName = state;
        }
    }
}
