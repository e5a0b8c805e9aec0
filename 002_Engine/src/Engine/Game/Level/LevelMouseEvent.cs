/*
 * Pointer event on a level object. Its target may be any MonoBehaviour.
 */
namespace Belmera.Game.Level
{
    using Belmera.Common.Events;
    using UnityEngine;

    public class LevelMouseEvent : BaseEvent<LevelMouseEventType, MonoBehaviour>
    {
        public LevelMouseEvent(LevelMouseEventType eventSubtype, MonoBehaviour target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
