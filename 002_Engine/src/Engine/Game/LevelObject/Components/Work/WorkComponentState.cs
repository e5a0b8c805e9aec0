namespace Belmera.Game.LevelObject.Components.Work
{
    using System;
    using System.Collections.Generic;
    using Resources;
    using UnityEngine;

    [Serializable]
    public class WorkComponentState : BaseComponentState<WorkComponentStateType>
    {
        #region [ Inspector properties ]
        [SerializeField] float _workTime;
        [SerializeField] List<ResourceValue> _resourcesForWorker = new List<ResourceValue>();
        #endregion

        /// <summary>Seconds of work for a task asked in this state.</summary>
        public float WorkTime => _workTime;
        /// <summary>What the heroes carry home when the object reaches this state by a task.</summary>
        public List<ResourceValue> ResourcesForWorker => _resourcesForWorker;
    }
}
