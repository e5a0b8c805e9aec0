namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    using UnityEngine;

    /// <summary>Resource producers of the tagged objects produce <see cref="SpeedModifier"/> times as fast.</summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus/Resource value producer speed bonus", fileName = "ResourceValueProducerSpeedBonus")]
    public class ResourceValueProducerSpeedBonus : LevelObjectBonus
    {
        [SerializeField] float _speedModifier = 1f;

        public float SpeedModifier => _speedModifier;
    }
}
