/*
 * Target subtype collected by GizbornBallista; when caught it also cancels, through TaskManager,
 * any task its WorkComponent is currently running.
 */
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;

namespace Level.Gizborn
{
    public class GenerationTarget : BaseGizbornTarget
    {
        public override void SelectStateCatched()
        {
            base.SelectStateCatched();

            TaskInQueue currentTask = GetComponent<WorkComponent>().CurrentTask;
            if (currentTask != null)
                TaskManager.Instance.CancelTask(currentTask);
        }
    }
}
