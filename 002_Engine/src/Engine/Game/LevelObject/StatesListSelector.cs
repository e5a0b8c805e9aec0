using UnityEngine;

namespace Belmera.Game.LevelObject
{
    /// <summary>Editor: picks state names of the level object (this one, or the one held in the named field).</summary>
    public class StatesListSelector : PropertyAttribute
    {
        public readonly string LevelObjectField;

        public StatesListSelector(string levelObjectField = null)
        {
            LevelObjectField = levelObjectField;
        }
    }
}
