/*
 * Makes a hero slot draggable and clickable in the hero selection UI. Dragging moves it by the
 * pointer delta and hides the tooltip, and releasing or clicking hands the slot to
 * HeroesSelection.DropHeroSlot. Hovering shows its tooltip while no drag is in progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Belmera.Utils.Singleton;


namespace Level
{    
    public class HeroSlot : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private HeroesSelection _heroesSelection;

        private Vector2 _lastMousePosition;

        private bool _isDragging;

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDragging = true;

            SceneSingleton<Tooltip>.Instance.Hide();
            
            _lastMousePosition = eventData.position;
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            // Moving the slot to the end of its parent's children makes it render above its
            // siblings while dragged.
            transform.SetAsLastSibling();

            var eventDataPosition = eventData.position;
            
            // The slot moves by the pointer's change since the last event, so it keeps its offset
            // from the pointer instead of snapping its pivot to it; a move from (100,200) to
            // (110,195) shifts it by (10,-5).
            Vector2 delta = eventDataPosition - _lastMousePosition;

            RectTransform rect = GetComponent<RectTransform>();
            Vector3 pos = rect.position;

            pos += new Vector3(delta.x, delta.y, 0f);

            rect.position = pos;

            _lastMousePosition = eventDataPosition;
        }
        
        public void OnEndDrag(PointerEventData eventData)
        {
            _isDragging = false;

            _heroesSelection.DropHeroSlot(gameObject);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The click path passes true as the second argument, which the drag path leaves at its
            // default.
            _heroesSelection.DropHeroSlot(gameObject, true);
        }


        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_isDragging) return;
            _heroesSelection.ShowTooltip(gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SceneSingleton<Tooltip>.Instance.Hide();
        }
    }
}
