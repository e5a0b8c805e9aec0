/*
 * Nudges a referenced ScrollRect up or down by one tenth of its vertical normalized range per
 * call, for wiring to arrow buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Main
{
    public class CustomScrollRect : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private Scrollbar _scrollBar;

        public void ScrollUp()
        {
            // verticalNormalizedPosition runs from 0 at the bottom to 1 at the top, so adding 0.1
            // moves the view upward.
            _scrollRect.verticalNormalizedPosition += 0.1f;
        }

        public void ScrollDown()
        {
            _scrollRect.verticalNormalizedPosition -= 0.1f;
        }
    }
}
