/*
 * Per-state list of GameObjects that StatedGameObjectsComponent deactivates on entering the state.
 * The Header attribute only labels the field in the inspector.
 */
namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class StatedGameObjectsComponentState : BaseComponentState<StatedGameObjectsComponentStateType>
    {
        #region [ Inspector properties ]
        [Header("Выключает все объекты когда входит в State")] [SerializeField] GameObject[] _gameObjects;
        #endregion

        public IEnumerable<GameObject> GameObjects => _gameObjects;
    }
}
