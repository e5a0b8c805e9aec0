/*
 * Single event subtype, Unlocked, which takes the value 0.
 */
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Map
{
    public enum LevelUnlockEventType
    {   
        Unlocked
    }
}
