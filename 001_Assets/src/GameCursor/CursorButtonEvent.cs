/*
 * Mouse-over and mouse-out subtypes, and the event that carries one of them with the CursorButton
 * that raised it.
 */
using Belmera.Common.Events;

namespace GameCursor
{
    public enum CursorButtonEventType
    {
        MouseOver,
        MouseOut
    }
    
    public class CursorButtonEvent : BaseEvent<CursorButtonEventType, CursorButton>
    {
        public CursorButtonEvent(CursorButtonEventType subtype, CursorButton target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
}
