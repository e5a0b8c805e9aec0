/*
 * Base class for components that react when their own LevelObject changes state. Start caches the
 * LevelObject and subscribes to LevelObjectEvent. Events for other objects or other subtypes are
 * dropped, and matching ones reach the virtual TriggeredEvent. Subclasses that override Start or
 * OnDestroy need to call the base versions.
 */
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class TriggeredLevelObject : MonoBehaviour
{
    protected LevelObject levelObject;

    protected virtual void Start()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    protected virtual void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == this.levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.StateChanged)
        {
            TriggeredEvent(levelObjectEvent);
        }
    }

    /// <summary>
    /// Does nothing by default; subclasses put their reaction to the state change here.
    /// </summary>
    protected virtual void TriggeredEvent(LevelObjectEvent levelObjectEvent)
    {
    }

    protected virtual void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
