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

    protected virtual void OnLevelObjectEvent(LevelObjectEvent obj)
    {
        if (obj.Target == this.levelObject && obj.EventSubtype == LevelObjectEventType.StateChanged)
        {
            TriggeredEvent(obj);
        }
    }

    protected virtual void TriggeredEvent(LevelObjectEvent obj)
    {
    }

    protected virtual void OnDestroy()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
