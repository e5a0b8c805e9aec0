/*
 * Pairs a prefab to spawn with the state name the producer assigns to the spawned object's
 * LevelObject. The selector attribute refers to _producedObject by name.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ProducedObjectDescription
    {
        #region [ Inspector properties ]

        [SerializeField] GameObject _producedObject;
        [SerializeField] [StatesListSelector(nameof(_producedObject))] string _levelObjectStateName;
        #endregion

        public GameObject ProducedObject => _producedObject;
        public string LevelObjectStateName => _levelObjectStateName;
    }
}
