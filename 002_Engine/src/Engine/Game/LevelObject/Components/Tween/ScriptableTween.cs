namespace Belmera.Game.LevelObject.Components.Tween
{
    using System;
    using DG.Tweening;
    using UnityEngine;

    /// <summary>A tween asset: builds the sequence a <see cref="TweenComponent"/> plays.</summary>
    public abstract class ScriptableTween : ScriptableObject
    {
        public abstract Sequence GetTweenSequenceFor(TweenComponent tweenComponent, Func<Transform> target = null);
    }
}
