/*
 * Invokes OnTaskEventHandler when a TaskInQueueEvent of the configured subtype, by default
 * TaskInQueueAdd, arrives for the configured task; the listener exists only while the component is
 * enabled.
 */
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Events;

public class RoofComponent : MonoBehaviour
{
    [SerializeField] 
    private TaskManagerEventType eventType = TaskManagerEventType.TaskInQueueAdd;
    
    [SerializeField]
    private Task task;

    public UnityEvent OnTaskEventHandler; 
    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
    {
        // Both the subtype and the exact task reference must match.
        if (taskInQueueEvent.EventSubtype == eventType && taskInQueueEvent.Target.Task == task)
        {
            OnTaskEventHandler?.Invoke();
        }
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }
}
