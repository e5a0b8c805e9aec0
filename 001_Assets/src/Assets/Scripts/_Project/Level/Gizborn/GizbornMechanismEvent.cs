using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.MovementComponent;
using UnityEngine;

namespace Level.Gizborn
{
    public enum GizbornMechanismEventType
    {
        Processing,
        Update,
        Fire
    }
}
