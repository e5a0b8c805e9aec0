/*
 * Makes a Button usable only when a given level scene is complete in the active profile. The
 * result can optionally be inverted and can optionally hide the whole object. It is re-evaluated
 * on enable and on every LevelUnlockEvent, and Active and IsActive expose it to other components.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class LevelCheck : MonoBehaviour
    {
        [SerializeField]
        private SceneField _activeAfterLevel;

        [SerializeField]
        private bool _hide;

        [SerializeField]
        private bool _invert;

        private Button _button;

        public bool Active => _button.interactable;

        protected string ActiveAfterLevel => _activeAfterLevel;
        protected Button Button => _button;

        private void Awake()
        {
            CountryHeroesPlayerProfile.Initialize();

            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        public bool IsActive()
        {
            // Unity's bool conversion makes this return false instead of throwing when OnEnable
            // has not yet fetched the button.
            return _button && _button.interactable;
        }

        private void OnEnable()
        {
            // The button is looked up before the first evaluation because OnLevelUnlock writes to
            // it.
            _button = GetComponent<Button>();

            OnLevelUnlock();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
        {
            _button.interactable = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(ActiveAfterLevel).Complete;

            // With _invert set, the button is usable only until the level is complete.
            if (_invert)
            {
                _button.interactable = !_button.interactable;
            }

            if (_hide)
            {
                // The listener is kept from Awake until OnDestroy, so a hidden object still
                // receives unlock events and can reactivate itself, which runs OnEnable again.
                gameObject.SetActive(_button.interactable);
            }
        }
    }
}
