/*
 * Whenever any BaseGizborn raises its static shoot event, cancels this object's current
 * WorkComponent task through the TaskManager; objects without a component or task are skipped.
 */
using UnityEngine;
using Level.Gizborn;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;

public class TaskCancelOnPlaceShot : MonoBehaviour
{
    private void Start()
    {
        BaseGizborn.GizbornShootHandler += OnGizbornShot;
    }

    private void OnGizbornShot()
    {
        var component = GetComponent<WorkComponent>();
        if (component == null) return;
        var task = component.CurrentTask;
        if (task == null) return;

        SceneSingleton<TaskManager>.Instance.CancelTask(task);
    }

    private void OnDestroy()
    {
        BaseGizborn.GizbornShootHandler -= OnGizbornShot;
    }
}
