namespace Belmera.Game.Resources
{
    using UnityEngine;

    /// <summary>A kind of resource (food, wood, gold...). Persistent ones live in the player profile, the others in the level.</summary>
    [CreateAssetMenu(menuName = "Belmera/Resource", fileName = "Resource")]
    public class Resource : ScriptableObject
    {
        #region [ Inspector properties ]

        [SerializeField] bool _persistent;
        [SerializeField] Sprite[] _sprite;

        #endregion

        public bool Persistent => _persistent;
        public Sprite[] Sprite => _sprite;
    }
}
