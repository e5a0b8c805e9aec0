/*
 * Inspector settings for one state of an area: an offset center and a radius. The Default state
 * type is the only one.
 */
namespace Belmera.Common.Areas
{
    using System;
    using Belmera.Game.LevelObject.Components;
    using UnityEngine;

    [Serializable]
    public class AbstractAreaComponentState : BaseComponentState<AbstractAreaComponentStateType>
    {
        #region [ Inspector properties ]

        [SerializeField] Vector3 _center;
        [SerializeField] float _radius;

        #endregion

        /// <summary>Centre of the area, relative to the object.</summary>
        public Vector3 Center => _center;
        /// <summary>
        /// Compared, inclusively, with the XY distance from the center.
        /// </summary>
        public float Radius => _radius;
    }

    public enum AbstractAreaComponentStateType
    {
        Default
    }
}
