namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    using System;
    using UnityEngine;

    [Serializable]
    public class UIElementPosition
    {
        #region [ Inspector properties ]

        [SerializeField] GameObject _element;
        [SerializeField] Vector3 _elementPosition;
        [SerializeField] Vector3 _elementScale = Vector3.one;

        #endregion

        /// <summary>The UI element prefab this position is for.</summary>
        public GameObject Element => _element;
        /// <summary>Offset from the object, in its local space.</summary>
        public Vector3 ElementPosition => _elementPosition;
        public Vector3 ElementScale => _elementScale;
    }
}
