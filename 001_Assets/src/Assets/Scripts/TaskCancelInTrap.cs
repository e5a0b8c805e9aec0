/*
 * Only in the scene named level_35, turns off this object's polygon collider when any worker
 * starts or finishes a target on the watched task. It then cancels the task this object's work
 * component currently holds. In any other scene the component disables itself in Start. Start
 * caches the work component and subscribes. OnEnable runs before Start, so it subscribes only on
 * later re-enables, once the cache is set.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using Belmera.Game;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Task = Belmera.Game.TaskManagement.Task;
using WorkerComponentEventType = Belmera.Game.LevelObject.Components.Worker.WorkerComponentEventType;

public class TaskCancelInTrap : MonoBehaviour
{
    [SerializeField] private Task targetTask;
    private WorkComponent workComponent;
    private void Start()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "level_35")
        {
            this.enabled = false;
            return;
        }
        workComponent = GetComponent<WorkComponent>();

        SceneSingleton<EventManager>.Instance.AddEventListener<WorkerComponentEvent>(OnWorkerEvent);
    }

    private void OnWorkerEvent(WorkerComponentEvent workerComponentEvent)
    {
        if (workerComponentEvent.EventSubtype == WorkerComponentEventType.WorkTargetStarted || workerComponentEvent.EventSubtype == WorkerComponentEventType.WorkTargetFinished)
        {
            if (workerComponentEvent.Target.CurrentTask.Task == targetTask)
            {
                // The collider goes off on every matching event, even when there is no task to
                // cancel.
                GetComponent<PolygonCollider2D>().enabled = false;
                if (workComponent != null && workComponent.CurrentTask != null)
                {
                    SceneSingleton<TaskManager>.Instance.CancelTask(workComponent.CurrentTask);
                }
            }
        }
    }

    private void OnEnable()
    {
        if (workComponent != null)
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<WorkerComponentEvent>(OnWorkerEvent);
        }
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkerComponentEvent>(OnWorkerEvent);
    }
}
