namespace Belmera.Game.Level
{
    using System.Collections.Generic;
    using Resources;
    using TaskManagement;
    using UnityEngine;

    /// <summary>What a level starts with and what it asks for.</summary>
    public abstract class LevelConfig : ScriptableObject
    {
        #region [ Inspector properties ]

        /// <summary>
        /// Starting counts. Level copies them, so play never changes this list.
        /// </summary>
        [SerializeField] List<ResourceValue> _resources = new List<ResourceValue>();
        [SerializeField] List<Task> _restrictedTasks = new List<Task>();

        #endregion

        /// <summary>The level resources and their counts at the start.</summary>
        public IEnumerable<ResourceValue> Resources => _resources;

        /// <summary>Tasks the player may not start on this level.</summary>
        public List<Task> RestrictedTasks => _restrictedTasks;

        /// <summary>When true, a level resource never goes below zero.</summary>
        public abstract bool ResourcesAreLimited { get; }
        public abstract IEnumerable<string> CheatResourcesNames { get; }
        /// <summary>
        /// The level is won when all of these are complete; an empty set never wins.
        /// </summary>
        public abstract IEnumerable<LevelCondition> WinConditions { get; }
        /// <summary>
        /// Any one of these completing ends the level without a win.
        /// </summary>
        public abstract IEnumerable<LevelCondition> LoseConditions { get; }
        public abstract IEnumerable<LevelCondition> Dialogs { get; }
        public abstract IEnumerable<LevelCondition> Tutorials { get; }
    }
}
