/*
 * Configures an object producer: the prefabs to spawn, fallback spawn positions used in turn, and
 * tags that locate a nearest spawn point and a base point on the nav graph.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class ObjectProducerComponentState : BaseProducerComponentState
    {
        #region [ Inspector properties ]

        [SerializeField] Transform[] _positions;
        [SerializeField] string _nearestPointTag;
        [SerializeField] string _basePointTag;
        [SerializeField] List<ProducedObjectDescription> _objects;
        #endregion

        public IEnumerable<ProducedObjectDescription> Objects => _objects;
        public IReadOnlyList<Transform> Positions => _positions;
        public string NearestPointTag => _nearestPointTag;
        public string BasePointTag => _basePointTag;
    }
}
