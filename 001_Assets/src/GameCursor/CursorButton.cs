/*
 * Marks a UI element as a cursor hotspot. Pointer enter and exit are dispatched as
 * CursorButtonEvents through the scene EventManager with this component as target, and
 * CursorManager switches the cursor texture in response.
 */
using Belmera.Common.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameCursor
{
    public class CursorButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public void OnPointerEnter(PointerEventData eventData)
        {
            Belmera.Utils.Singleton.SceneSingleton<EventManager>.Instance
                .DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOver, this));
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Belmera.Utils.Singleton.SceneSingleton<EventManager>.Instance
                .DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOut, this));
        }
    }
}
