namespace Belmera.Game.LevelObject.Components
{
    using System;
    using UnityEngine;

    /// <summary>The settings of a component for one state of its level object.</summary>
    [Serializable]
    public class BaseComponentState<TStateType> where TStateType : struct
    {
        #region [ Inspector properties ]

        [SerializeField] [StatesListSelector] string _stateName;
        [SerializeField] TStateType _stateType;

        #endregion

        public string StateName => _stateName;
        public TStateType StateType => _stateType;
    }
}
