/*
 * Tutorial event subtypes Show and Hide, valued 0 and 1.
 */
using Belmera.Common.Events;
using UnityEngine;

namespace Level.Tutorial
{
    public enum TutorialEventType
    {
        Show,
        Hide
    }
}
