/*
 * Area state listing the task costs that the area adds to each affected TaskCostModifierComponent
 * and removes again on deactivation.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    using System;
    using System.Collections.Generic;
    using Common.Areas;
    using TaskManagement;
    using UnityEngine;

    [Serializable]
    public class TaskCostModifierAreaComponentState : AbstractAreaComponentState
    {
        #region [ Inspector properties ]

        [SerializeField] List<TaskCost> _additionalCosts;
        
        #endregion
        
        public List<TaskCost> AdditionalCosts => _additionalCosts;
    }
}
