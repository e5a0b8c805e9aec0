/*
 * Event subtypes Show and Hide, valued 0 and 1 by declaration order.
 */
using UnityEngine;
using UnityEngine.Events;
using Belmera.Common.Events;

namespace Level.Dialogs
{
    public enum DialogEventType
    {   
        Show,
        Hide
    }
}
