/*
 * When its level object enters targetState, adds the serialized task to the TaskManager with
 * taskInitiator as its initiator. The base class has already filtered the events down to this
 * object's StateChanged events.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class AssignTask : TriggeredLevelObject
{
    [SerializeField] private string targetState;
    [SerializeField] private Task task;
    [SerializeField] private LevelObject taskInitiator;

    protected override void TriggeredEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target.CurrentStateName == this.targetState)
        {
            SceneSingleton<TaskManager>.Instance.AddTask(this.taskInitiator, task);
        }
    }
}
