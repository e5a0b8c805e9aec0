/*
 * Steps a LevelObject through a list of waypoints one at a time. All waypoints are hidden on
 * enable except the first; when this object raises a GenericEvent while in state RunFinished, the
 * current waypoint is destroyed and the next one is shown with the state set to Idle, or the state
 * becomes Ready when none remain.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;

public class BatteringRam : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> waypoints;
    [SerializeField]
    private Queue<GameObject> waypointsQueue;

    private LevelObject levelObject;

    private void OnEnable()
    {
        // The queue is rebuilt on every enable in list order.
        waypointsQueue = new Queue<GameObject>();
        levelObject = GetComponent<LevelObject>();

        foreach (GameObject waypoint in waypoints)
        {
            waypointsQueue.Enqueue(waypoint);
            waypoint.SetActive(false);
        }

        // Requires at least one waypoint; an empty list throws here.
        waypoints[0].SetActive(true);

        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // Only reacts to events from its own LevelObject, and only once that object has reached
        // RunFinished.
        if (levelObjectEvent.Target == levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.GenericEvent
            && levelObject.CurrentStateName == "RunFinished")
        {
            // The head of the queue is the waypoint that is currently active.
            Destroy(waypointsQueue.Dequeue());

            if (waypointsQueue.Count > 0)
            {
                waypointsQueue.Peek().SetActive(true);
                levelObject.CurrentStateName = "Idle";
            }
            else
            {
                levelObject.CurrentStateName = "Ready";
            }
        }

    }

    private void OnDisable()
    {
        // The ?. skips removal when no EventManager instance remains.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
