/*
 * Step-by-step overlay tutorial on the map, shown at most once per profile. Start lets it run only
 * if the "tutorial" persistent resource is present or isNotTutorial is set, and the optional
 * deactivate-after level is not complete; otherwise the component disables itself. It appears when
 * ActiveAfterLevel is complete and its own GameObject name is not yet saved as a persistent
 * resource. Each click on its Image advances a step, setting every text field to that step's
 * localized string and invoking the step's event. After the last step it fires finalStep, saves
 * its name and deactivates its GameObject.
 */
using System;
using System.Collections.Generic;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Map
{
    [RequireComponent(typeof(Image))]
    public class MapTutorial : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private bool isNotTutorial;

        [SerializeField]
        private MapTutorial previousTutorial;

        [SerializeField]
        private Image _blockerImage;

        [SerializeField]
        private List<TextMeshProUGUI> _textFields;

        [SerializeField]
        private SceneField _activeAfterLevel;

        [SerializeField]
        private SceneField _diactivateAfterLevel;

        [SerializeField]
        private List<MapTutorialStep> tutorialSteps;

        [SerializeField]
        private UnityEvent finalStep;

        protected string ActiveAfterLevel => _activeAfterLevel;

        protected string DeactivateAfterLevel => _diactivateAfterLevel;

        /// <summary>
        /// ShowTutorial sets this to -1, so the first NextStep lands on step 0.
        /// </summary>
        int currentStep = 0;
        /// <summary>
        /// NextStep does nothing until ShowTutorial sets this flag.
        /// </summary>
        bool isActive;

        public void Close()
        {
            _blockerImage.enabled = false;
        }

        private void Awake()
        {
            CountryHeroesPlayerProfile.Initialize();
        }

        private void OnEnable()
        {
            // The listener lives from OnEnable to OnDisable, so disabling the component in Start
            // also stops it reacting to unlock events.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        void Start()
        {
            bool show = ResourceMarket.HavePersistentResource("tutorial", 1);

            // isNotTutorial lets the overlay run even when the tutorial resource is absent.
            show |= isNotTutorial;

            if (!string.IsNullOrEmpty(DeactivateAfterLevel))
            {
                // Once the deactivate-after level is complete, the overlay is suppressed whatever
                // the flags above say.
                show &= !SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(DeactivateAfterLevel).Complete;
            }

            if (show)
            {
                OnLevelUnlock();
                return;
            }
            
            this.enabled = false;
        }

        private void OnDisable()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        protected virtual void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null)
        {
            bool show = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(ActiveAfterLevel).Complete;

            // The GameObject's name is the key that marks this tutorial as finished, so each
            // instance needs a unique name.
            bool isActiveTutorialName = ResourceMarket.HavePersistentResource(this.gameObject.name, 1);

            if (show && !isActiveTutorialName)
            {
                ShowTutorial();
            }
        }

        void ShowTutorial()
        {
            isActive = true;
            currentStep = -1;
            // Shows the blocker image; Close hides it again without ending the steps.
            _blockerImage.enabled = true;

            NextStep();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            NextStep();
        }

        public void NextStep()
        {
            if(!isActive)
            {
                return;
            }

            currentStep++;

            if(currentStep < tutorialSteps.Count)
            {
                // Every text field gets the same localized string for the current step.
                _textFields.ForEach(t => t.text = SceneSingleton<LocalizationManager>.Instance.GetString(tutorialSteps[currentStep].localizationKey));
                tutorialSteps[currentStep].unityEvent.Invoke();
                return;
            }

            finalStep.Invoke();
            // Saving the object name with amount 1 makes OnLevelUnlock skip this tutorial from
            // then on.
            ResourceMarket.SavePersistentResource(this.gameObject.name, 1);
            this.gameObject.SetActive(false);
        }
    }
}
