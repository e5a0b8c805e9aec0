namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    using UnityEngine;

    /// <summary>Object producers of the tagged objects produce <see cref="SpeedModifier"/> times as fast.</summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus/Object producer speed bonus", fileName = "ObjectProducerSpeedBonus")]
    public class ObjectProducerSpeedBonus : LevelObjectBonus
    {
        [SerializeField] float _speedModifier = 1f;

        public float SpeedModifier => _speedModifier;
    }
}
