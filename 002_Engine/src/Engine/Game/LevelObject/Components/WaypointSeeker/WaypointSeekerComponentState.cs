/*
 * Per-state seeking settings: target tags, a radius and a seeking point. The Radius attribute
 * refers to _seekingPoint by name.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    using System;
    using UnityEngine;
    using Belmera.Utils;
    using Belmera.Utils.Tags;

    [Serializable]
    public class WaypointSeekerComponentState : BaseComponentState<WaypointSeekerComponentStateType>
    {
        #region [ Inspector properties ]
        [SerializeField] TagCollection _targetTags;
        [SerializeField] [Radius(nameof(_seekingPoint))] float _seekingRadius;
        [SerializeField] [DraggablePoint(true, 0.1f)] Vector3 _seekingPoint;
        #endregion

        public TagCollection TargetTags => _targetTags;
        public float SeekingRadius => _seekingRadius;
        public Vector3 SeekingPoint => _seekingPoint;
    }
}
