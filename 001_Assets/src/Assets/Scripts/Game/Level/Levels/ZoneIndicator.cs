/*
 * Flashes a zone sprite to signal that the work on this object is about to end. When its level
 * object enters the closed-zone state, the sprite is hidden and Flashing waits until the remaining
 * work progress falls to a threshold. It then runs countZoneFlashing one-second blink cycles
 * through FlashingZone and a final half-second fade back to the original colour. _index is the
 * blink counter that both coroutines share.
 */
using System.Collections;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ZoneIndicator : MonoBehaviour
{
    [SerializeField] 
    private SpriteRenderer zone;
    [SerializeField] 
    private int countZoneFlashing;
    [SerializeField]
    [StatesListSelector]
    private string stateNameClosedZone;

    private LevelObject _levelObject;
    private WorkComponent _workComponent;
    
    private Color _colorStart;

    private float _timeWork;
    private int _index = 0;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(CurrentLevelObject);
        _workComponent = GetComponent<WorkComponent>();
        _levelObject = GetComponent<LevelObject>();
        
        _colorStart = zone.color;
    }
    
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(CurrentLevelObject);
    }
    
    private void CurrentLevelObject(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target != _levelObject) return;

        if (levelObjectEvent.Target.CurrentStateName == stateNameClosedZone)
        {
            zone.color = Color.clear;
            
            // Threshold in the units of 1 - WorkProgress: the blinks plus the final fade last
            // countZoneFlashing + 0.5 seconds. For example, 3 blinks with WorkTime 10 give 0.35,
            // so flashing starts once progress reaches 0.65.
            _timeWork = (countZoneFlashing + 0.5f) / _workComponent.WorkTime;
            _index = 0;

            Debug.LogError("Closed");
            
            // Restarts the whole sequence if the state is entered again while it is still
            // flashing.
            StopAllCoroutines();
            StartCoroutine(Flashing());
        }
    }
    
    private IEnumerator Flashing()
    {
        yield return new WaitUntil(()=> 1-_workComponent.WorkProgress <= _timeWork);

        while (_index < countZoneFlashing)
        {
            var coroutineExecute = StartCoroutine(FlashingZone());
            yield return coroutineExecute;
        }

        float time = 0f;
        
        while (time < 0.5f)
        {
            time += Time.deltaTime;

            zone.color = Color.Lerp(Color.clear, _colorStart, time / 0.5f);
            
            yield return null;
        }
    }    
    
    private IEnumerator FlashingZone()
    {
        float time = 0f;
        
        while (time < 0.5f)
        {
            time += Time.deltaTime;

            zone.color = Color.Lerp(Color.clear, _colorStart, time / 0.5f);
            
            yield return null;
        }

        time = 0f;
        
        while (time < 0.5f)
        {
            time += Time.deltaTime;

            zone.color = Color.Lerp(_colorStart, Color.clear, time / 0.5f);
            
            yield return null;
        }

        // The counter only advances after a full fade-in and fade-out, and this is what ends the
        // loop in Flashing.
        _index++;
    }
}
