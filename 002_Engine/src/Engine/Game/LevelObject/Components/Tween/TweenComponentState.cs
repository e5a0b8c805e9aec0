/*
 * Serializable settings for each state of the tween component: the ScriptableTween asset to play,
 * which may be left empty. There is a single state type, Default.
 */
namespace Belmera.Game.LevelObject.Components.Tween
{
    using System;
    using UnityEngine;

    [Serializable]
    public class TweenComponentState : BaseComponentState<TweenComponentStateType>
    {
        #region [ Inspector properties ]

        [SerializeField] ScriptableTween _tween;

        #endregion

        public ScriptableTween Tween => _tween;
    }

    public enum TweenComponentStateType
    {
        Default
    }
}
