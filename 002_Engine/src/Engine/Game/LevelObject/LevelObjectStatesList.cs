namespace Belmera.Game.LevelObject
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>A set of state names of a level object.</summary>
    [Serializable]
    public class LevelObjectStatesList
    {
        #region [ Inspector properties ]

        [SerializeField] List<string> _states = new List<string>();

        #endregion

        public bool Contains(string stateName) => _states.Contains(stateName);
    }
}
