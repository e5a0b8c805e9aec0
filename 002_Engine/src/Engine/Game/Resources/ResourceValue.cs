/*
 * Pairs a resource kind with a float amount as one serialized, inspector-editable value; both
 * parts can also be set from code.
 */
namespace Belmera.Game.Resources
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ResourceValue
    {
        #region [ Inspector properties ]

        [SerializeField] Resource _resource;
        [SerializeField] float _count;

        #endregion

        public Resource Resource
        {
            get => _resource;
            set => _resource = value;
        }

        public float Count
        {
            get => _count;
            set => _count = value;
        }
    }
}
