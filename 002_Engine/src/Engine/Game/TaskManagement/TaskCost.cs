/*
 * Holds one resource amount that a task needs, serialized for the inspector. IsAvailable compares
 * it with what the current Level holds.
 */
namespace Belmera.Game.TaskManagement
{
    using System;
    using Belmera.Utils.Singleton;
    using Resources;
    using UnityEngine;

    [Serializable]
    public class TaskCost
    {
        #region [ Inspector properties ]
        [SerializeField] Resource _resource;
        [SerializeField] float _resourceCount;
        #endregion

        public Resource Resource => _resource;
        public float ResourceCount => _resourceCount;

        public TaskCost()
        {
        }

        public TaskCost(Resource resource, float resourceCount)
        {
            _resource = resource;
            _resourceCount = resourceCount;
        }

        /// <summary>Whether the level holds enough of the resource.</summary>
        public bool IsAvailable()
        {
            Level.Level level = SceneSingleton<Level.Level>.Instance;
            // Returns false when no Level is loaded; a stock exactly equal to the amount counts as
            // enough.
            return level != null && level.GetResourceCount(_resource) >= _resourceCount;
        }
    }
}
