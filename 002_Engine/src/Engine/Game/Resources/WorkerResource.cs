namespace Belmera.Game.Resources
{
    using UnityEngine;

    /// <summary>The heroes free to work: a task that costs it needs that many free heroes.</summary>
    [CreateAssetMenu(menuName = "Belmera/Worker resource", fileName = "WorkerResource")]
    public class WorkerResource : Resource
    {
    }
}
