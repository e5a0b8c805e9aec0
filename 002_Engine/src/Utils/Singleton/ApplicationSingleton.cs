using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>Survives scene loads; a second copy is dropped; created on first use when no scene holds one.</summary>
    public abstract class ApplicationSingleton<T> : SceneSingleton<T> where T : SceneSingleton<T>
    {
        protected override void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
            base.Awake();
        }
    }
}
