/*
 * Gives each subclass T one static instance, which is set in Awake and cleared in OnDestroy if it
 * is still the current one. For subclasses of ApplicationSingleton<T>, Instance finds an existing
 * object or creates one on first use. For other subclasses it just returns what Awake registered,
 * or null.
 */
using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>One instance per scene, registered in Awake; an application singleton is created on first use.</summary>
    public abstract class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
    {
        #region [ Fields ]
        /// <summary>
        /// Evaluated once per T.
        /// </summary>
        private static readonly bool _createOnUse = typeof(ApplicationSingleton<T>).IsAssignableFrom(typeof(T));

        protected static T _instance;
        #endregion

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // A destroyed object still compares equal to null, so this drops the stale
                    // reference.
                    _instance = null;
                    if (_createOnUse)
                    {
                        _instance = FindObjectOfType<T>();
                        if (_instance == null)
                        {
                            // AddComponent runs Awake immediately, which sets _instance before the
                            // return below.
                            new GameObject(typeof(T).Name).AddComponent<T>();
                        }
                    }
                }
                return _instance;
            }
        }

        #region [ Unity messages ]
        protected virtual void Awake()
        {
            // The latest Awake wins, so a second scene copy replaces the first. Init runs only
            // after the instance is set.
            _instance = (T)this;
            Init();
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the field, so destroying a dropped duplicate
            // leaves it in place.
            if (_instance == this)
            {
                _instance = null;
            }
        }
        #endregion

        protected virtual void Init()
        {
        }
    }
}
