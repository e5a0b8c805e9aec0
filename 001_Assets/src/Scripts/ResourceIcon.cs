/*
 * Shows the sprite of the resource a worker is about to spend, and hides it when this level
 * object's runner backpack event fires. Both event types route to same-named overloads. These are
 * subscribed in OnEnable after the worker and level object are cached from this GameObject, and
 * removed in OnDisable.
 */
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Serialization;

public class ResourceIcon : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    private WorkerComponent worker;
    private LevelObject levelObject;

    private void OnEnable()
    {
        worker = GetComponent<WorkerComponent>();
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnAddResource);
        SceneSingleton<EventManager>.Instance.AddEventListener<RunnerBackpackEvent>(OnAddResource);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnAddResource);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerBackpackEvent>(OnAddResource);
    }

    private void OnAddResource(WorkComponentEvent workComponentEvent)
    {
        // Reacts only at WorkSpendingStart of the work component that initiated this worker's
        // current task, and only if that component holds resources for workers.
        if (worker.CurrentTask != null
            && worker.CurrentTask.Initiator == workComponentEvent.Target.LevelObject
            && workComponentEvent.EventSubtype == WorkComponentEventType.WorkSpendingStart
            && workComponentEvent.Target.HasResourcesForWorker())
        {
            var resources = workComponentEvent.Target
                .GetResourcesForWorker(workComponentEvent.Target.LevelObject.CurrentStateName).ToArray();
            // Only the first resource for the target's current state is shown, using its first
            // sprite.
            if (resources != null && resources.Length > 0)
            {
                try
                {
                    spriteRenderer.sprite = resources[0].Resource.Sprite[0];
                    spriteRenderer.enabled = true;
                }
                catch
                {
                    // Any exception here, such as a missing sprite or an empty sprite list, is
                    // logged and leaves the icon as it was.
                    Debug.LogError("Resource sprite is null");
                }

            }
        }
    }

    private void OnAddResource(RunnerBackpackEvent runnerBackpackEvent)
    {
        if (runnerBackpackEvent.Target.LevelObject == levelObject)
        {
            spriteRenderer.enabled = false;
        }
    }

}
