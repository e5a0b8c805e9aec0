/*
 * Makes a Button usable only while the active profile's total star count reaches _starsToActivate.
 * It checks on enable and on every LevelUnlockEvent while enabled, subscribing in OnEnable and
 * unsubscribing in OnDisable.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class StarsCheck : MonoBehaviour
    {
        [SerializeField]
        private int _starsToActivate;

        private Button _button;

        private void Awake()
        {
            CountryHeroesPlayerProfile.Initialize();
        }

        public bool IsActive()
        {
            return _button.interactable;
        }

        private void OnEnable()
        {
            _button = GetComponent<Button>();

            // Evaluates with the freshly fetched button before subscribing to later events.
            OnLevelUnlock();

            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        private void OnDisable()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
        {
            // Example: with _starsToActivate 10, a total of 9 keeps the button locked and a total
            // of 10 unlocks it.
            _button.interactable = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().TotalStarsCount >= _starsToActivate;
        }
    }
}
