/*
 * Holds the resource values that a resource producer applies to the level on every completed
 * cycle, in addition to the base cycle duration.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    using System;
    using System.Collections.Generic;
    using Resources;
    using UnityEngine;

    [Serializable]
    public class ResourceValueProducerComponentState : BaseProducerComponentState
    {
        #region [ Inspector properties ]

        [SerializeField] List<ResourceValue> _resourceValues;
        #endregion

        public List<ResourceValue> ResourceValues => _resourceValues;
    }
}
