/*
 * Two event subtypes, NO_RESOURCE valued 0 and STOP_BLINK valued 1.
 */
using UnityEngine;
using UnityEngine.Events;
using Belmera.Common.Events;

namespace Level
{
    public enum NoResourceEventType
    {   
        NO_RESOURCE,
        STOP_BLINK
    }
}
