namespace Belmera.Game.LevelObject.Components.Runner
{
    using System;
    using UnityEngine;

    [Serializable]
    public class RunnerComponentState : BaseComponentState<RunnerComponentStateType>
    {
        #region [ Inspector properties ]
        [SerializeField] string _targetPointTag;
        [SerializeField] string _nextStateName;
        #endregion

        /// <summary>Tag of the nav graph points to run to in this state (the nearest one); empty = no run of its own.</summary>
        public string TargetPointTag => _targetPointTag;
        public string NextStateName => _nextStateName;
    }
}
