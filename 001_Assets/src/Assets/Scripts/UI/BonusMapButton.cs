using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Map {
    /// <summary>
    /// Shows a localized tooltip about bonus levels when the pointer enters a non-interactable
    /// button, and hides the tooltip whenever the pointer leaves.
    /// </summary>
    public class BonusMapButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        private Button _button;

        private void Awake() {
            // Cached once; the enter handler reads interactable on every hover, so an enabled
            // button shows nothing.
            _button = GetComponent<Button>();
        }

        public void OnPointerEnter(PointerEventData eventData) {
            if (!_button.interactable) {
                Level.Tooltip.Instance.Show(null, SceneSingleton<LocalizationManager>.Instance.GetString("UI_bonus_levels"), transform);
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            Level.Tooltip.Instance.Hide();       
        }
    }
}
