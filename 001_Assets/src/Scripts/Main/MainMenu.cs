/*
 * Main menu behaviour: mutes all audio while the application is unfocused, shows the build version
 * label only when cheats are enabled, and exposes a quit action.
 */
using Belmera.Common;
using TMPro;
using UnityEngine;

namespace Main
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _version;

        void OnApplicationFocus(bool hasFocus)
        {
            AudioListener.volume = hasFocus ? 1f : 0f;
        }

        private void Awake()
        {
            _version.gameObject.SetActive(Cheats.Enabled);
            _version.text = Application.version;
        }

        public void Quit()
        {
            Application.Quit();
        }
    }
}
