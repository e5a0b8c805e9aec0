/*
 * Plays one configured sound when a queued-task event of the chosen subtype concerns the chosen
 * task. It listens only while enabled and checks both the event subtype and the task reference. On
 * a match it passes the audio data to the audio manager, with null as the first argument.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Serialization;
using Belmera.Common.Audio;
using Belmera.Game.TaskManagement;
using Task = Belmera.Game.TaskManagement.Task;
using TaskManagerEventType = Belmera.Game.TaskManagement.TaskManagerEventType;

public class SoundForTask : MonoBehaviour
{
    [SerializeField] private TaskManagerEventType eventType = TaskManagerEventType.TaskFinished;
    [SerializeField] private Task task;
    [SerializeField] private AudioData audioData;

    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
    {
        if (taskInQueueEvent.EventSubtype == eventType && taskInQueueEvent.Target.Task == task)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
        }
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }
}
