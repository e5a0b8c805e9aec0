/*
 * Collects extra task costs that area components push onto this object and exposes them as
 * AdditionalTaskCosts. The object's position serves as its IComponentAffectedByArea point, and the
 * list is emptied on deactivation.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    using System.Collections.Generic;
    using UnityEngine;
    using TaskManagement;
    using Common.Areas;

    public class TaskCostModifierComponent : BaseComponent<TaskCostModifierComponentState, TaskCostModifierComponentStateType>, IComponentAffectedByArea
    {
        private List<TaskCost> _additionalTaskCosts;

        public Vector3 AffectedPoint => transform.position;
        public List<TaskCost> AdditionalTaskCosts => _additionalTaskCosts;

        protected override void Awake()
        {
            base.Awake();
            _additionalTaskCosts = new List<TaskCost>();
        }

        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            _additionalTaskCosts.Clear();
        }

        /// <summary>
        /// Ignored while no state is active. Entries are appended without de-duplication, so the
        /// same cost can appear twice.
        /// </summary>
        public void Modify(IEnumerable<TaskCost> additionalTaskCosts)
        {
            if (CurrentState == null)
            {
                return;
            }
            _additionalTaskCosts.AddRange(additionalTaskCosts);
        }

        public void Clear()
        {
            _additionalTaskCosts.Clear();
        }
    }
}
