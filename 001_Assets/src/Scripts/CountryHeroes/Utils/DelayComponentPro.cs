/*
 * Holds this object's level object in a chosen state for a delay, then moves it to another state
 * or destroys it. Each StateChanged event for its own LevelObject looks for the first stateDelays
 * entry whose State1 is the new state and whose Delay is positive. It stores that entry's states
 * and restarts the timer. When the timer ends, the switch happens only if the state is still the
 * one that started it.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;
using Object = UnityEngine.Object;

public class DelayComponentPro : MonoBehaviour
{
    [SerializeField] private List<StateDelay> stateDelays;

    private string nextState;
    private string currentState;
    private LevelObject levelObject;

    /// <summary>
    /// Example: State1 "Idle", Delay 2 and State2 "Work" move the object from Idle to Work after
    /// two seconds in Idle. Setting State2 to "Destroy" removes the GameObject instead.
    /// </summary>
    [System.Serializable]
    private struct StateDelay
    {
        [Header("While state of this object equal:")]
        public string State1;

        [Header("object will be paused on current state")]
        public float Delay;

        [Header("after that will be switched to:")]
        public string State2;

        /// <summary>
        /// Equality compares all three fields; inequality is true when any one of them differs.
        /// </summary>
        public static bool operator ==(StateDelay left, StateDelay right)
        {
            return left.Delay == right.Delay && left.State1 == right.State1 && left.State2 == right.State2;
        }

        public static bool operator !=(StateDelay left, StateDelay right)
        {
            return left.Delay != right.Delay || left.State1 != right.State1 || left.State2 != right.State2;
        }
    }

    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelObjectEvent>(
            OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == this.levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.StateChanged)
        {
            for (int i = 0; i < stateDelays.Count; i++)
            {
                var stateDelay = stateDelays[i];
                if (stateDelay.State1 == levelObject.CurrentStateName && stateDelay.Delay > 0)
                {
                    currentState = stateDelay.State1;
                    nextState = stateDelay.State2;
                    // Stopping earlier coroutines means only the timer for the latest matching
                    // entry is pending.
                    StopAllCoroutines();
                    StartCoroutine(WaitSec(stateDelay.Delay));

                    return;
                }
            }
        }
    }

    private IEnumerator WaitSec(float delay)
    {
        // WaitForSeconds uses scaled time, so the wait stretches while Time.timeScale is lowered
        // and stalls while it is 0.
        yield return new WaitForSeconds(delay);
        
        // if state changed  - return
        if(levelObject.CurrentStateName != currentState)
            yield break;
        
        Debug.Log(levelObject.CurrentStateName + " => " + nextState, levelObject.gameObject);

        // "Destroy" is a reserved State2 value that destroys this GameObject instead of setting a
        // state.
        if (nextState == "Destroy")
        {
            Object.Destroy(this.gameObject);
        }
        else
        {
            levelObject.CurrentStateName = nextState;
        }
    }

  

    private void OnDisable()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(
            OnLevelObjectEvent);
    }
}
