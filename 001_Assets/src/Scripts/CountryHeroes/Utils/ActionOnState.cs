/*
 * When its level object changes into targetState, waits delay seconds of real time, unaffected by
 * Time.timeScale, and then invokes the inspector UnityEvent.
 */
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ActionOnState : TriggeredLevelObject
{
    [SerializeField] private UnityEvent _event;
    [SerializeField] private float delay;
    [SerializeField] private string targetState;

    protected override void TriggeredEvent(LevelObjectEvent levelObjectEvent)
    {
        base.TriggeredEvent(levelObjectEvent);

        if (this.levelObject.CurrentStateName == targetState)
        {
            // Each matching change starts its own coroutine, so repeated changes within the delay
            // lead to repeated invocations.
            StartCoroutine(DoAction());
        }
    }

    IEnumerator DoAction()
    {
        yield return new WaitForSecondsRealtime(delay);
        this._event.Invoke();
    }
}
