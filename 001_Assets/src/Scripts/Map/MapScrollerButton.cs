/*
 * Hover area that scrolls the map while the pointer is over it. Pointer enter and exit toggle a
 * flag, and on each frame the flag is set the scroll rect's normalized position moves by
 * _scrollDirection divided by scrollSensitivity and by 10.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Map
{
    public class MapScrollerButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private ScrollRect _mapScrollRect;
        
        [SerializeField]
        private Vector2 _scrollDirection;

        private bool _active;

        public void OnPointerEnter(PointerEventData eventData)
        {
            _active = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _active = false;
        }

        private void Update()
        {
            if (!_active)
            {
                return;
            }            
            
            // The step is applied once per frame; e.g. direction (1, 0) with sensitivity 1 moves
            // 0.1 per frame.
            _mapScrollRect.normalizedPosition += _scrollDirection / _mapScrollRect.scrollSensitivity / 10;
        }
    }
}
