/*
 * Defines a task asset made of a text key and base resource costs. GetCurrentCosts merges these
 * with the extra costs of a level object's modifier, and IsTaskAvailable checks each merged cost
 * against the level's stock.
 */
namespace Belmera.Game.TaskManagement
{
    using System.Collections.Generic;
    using System.Linq;
    using LevelObject;
    using LevelObject.Components.TaskCostModifier;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Belmera/Task")]
    public class Task : ScriptableObject
    {
        #region [ Inspector properties ]
        [SerializeField] string _taskDescription;
        [SerializeField] List<TaskCost> _costs = new List<TaskCost>();
        #endregion

        /// <summary>Localization key of the task's text.</summary>
        public string TaskDescription => _taskDescription;

        /// <summary>The task's costs for this object, with the changes of its TaskCostModifierComponent.</summary>
        public List<TaskCost> GetCurrentCosts(LevelObject levelObject)
        {
            IEnumerable<TaskCost> costs = _costs;
            TaskCostModifierComponent modifier = levelObject == null ? null : levelObject.GetComponent<TaskCostModifierComponent>();
            if (modifier != null && modifier.AdditionalTaskCosts != null)
            {
                costs = costs.Concat(modifier.AdditionalTaskCosts);
            }
            // Costs without a resource are dropped, and the rest are summed per resource in order
            // of first appearance. For example, base wood 5 plus extra wood 2 and gold 1 gives
            // wood 7, gold 1. A null object, or one without a modifier or extra list, keeps the
            // base costs.
            return costs.Where(cost => cost.Resource != null)
                .GroupBy(cost => cost.Resource)
                .Select(group => new TaskCost(group.Key, group.Sum(cost => cost.ResourceCount)))
                .ToList();
        }

        public bool IsTaskAvailable(LevelObject levelObject)
        {
            // All is true on an empty list, so a task with no costs is always available.
            return GetCurrentCosts(levelObject).All(cost => cost.IsAvailable());
        }
    }
}
