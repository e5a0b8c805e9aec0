/*
 * Three mechanism event subtypes, Processing, Update and Fire, valued 0 to 2.
 */
using Belmera.Common.Events;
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
