/*
 * Shows a localized tooltip while the pointer is over this UI object and hides it when the pointer
 * leaves. The key is looked up again on every enter. Multiline areas pass true as an extra
 * argument to Show; others use the shorter call.
 */
using Level;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

    public class UITooltipArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private string localizationKey = default;
        [SerializeField] private Vector3 offset = default;
        [SerializeField] private bool isMultiline = default;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isMultiline)
            {
                SceneSingleton<Tooltip>.Instance.Show(SceneSingleton<LocalizationManager>.Instance.GetString(localizationKey), gameObject, offset, true);
            }
            else
            {
                SceneSingleton<Tooltip>.Instance.Show(SceneSingleton<LocalizationManager>.Instance.GetString(localizationKey), gameObject, offset);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Hides the tooltip no matter which area opened it.
            SceneSingleton<Tooltip>.Instance.ForceHide();
        }
    }
