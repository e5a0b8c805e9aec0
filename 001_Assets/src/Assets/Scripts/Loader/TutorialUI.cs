/*
 * Shows scene tutorials as a window with a picture, localized text and pointer arrows, and hides
 * them when their closing condition is met. Init subscribes to four event kinds and starts each
 * configured Tutorial listening, and a LevelConditionEvent for a tutorial not yet shown calls
 * ShowTutorial. ShowTutorial fills _arrowsByObjects with the objects it points at. Completed
 * tasks, disappearing objects or gizborn events remove entries, and once the map is empty the
 * tutorial hides. The Activate event of a close trigger also hides it, and each show or hide
 * dispatches a TutorialEvent carrying the tutorial's index in _tutorials.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Level.Bonuses;
using Level.Tutorial;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Level.Tutorial
{
    public class TutorialUI : SceneSingleton<TutorialUI>
    {
        [SerializeField]
        private RectTransform _window;

        [SerializeField]
        private List<Image> _images;

        [SerializeField]
        private List<TextMeshProUGUI> _texts;

        [SerializeField]
        private RectTransform[] _arrows;

        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private AudioData _sound;

        [SerializeField]
        private GameObject _arrowGoodDeeds1;

        [SerializeField]
        private GameObject _arrowGoodDeeds2;

        [SerializeField]
        private GameObject _arrowAbil1;

        /// <summary>
        /// Tutorial now on screen, or null; HideTutorial returns early on null, so a second hide
        /// does nothing.
        /// </summary>
        private Tutorial _currentTutorial;
        private List<LevelObject> _levelObjects;
        /// <summary>
        /// Tasks the active tutorial restricts, exposed through RestrictedTasks and reset to null
        /// by HideContent; a non-empty array hides the close button.
        /// </summary>
        private Belmera.Game.TaskManagement.Task[] _restrictedTasks;
        /// <summary>
        /// Tutorials shown in this scene; each is shown at most once, even when the profile
        /// resource kept its window closed.
        /// </summary>
        private List<Tutorial> _showedTutorials;
        /// <summary>
        /// Maps each pointed-at object to the index of its arrow in _arrows; cleared on every show.
        /// </summary>
        private Dictionary<LevelObject, int> _arrowsByObjects;
        /// <summary>
        /// Handler of the active tutorial's CloseTrigger; OnTriggerEvent compares it by reference,
        /// and it is stopped on hide.
        /// </summary>
        private ITriggerHandler _triggerHandler;
        private List<LevelCondition> _tutorials;

        public Belmera.Game.TaskManagement.Task[] RestrictedTasks => _restrictedTasks;

        protected override void Init()
        {
            EventManager.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
            EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);

            _showedTutorials = new List<Tutorial>();
            _levelObjects = new List<LevelObject>();
            _arrowsByObjects = new Dictionary<LevelObject, int>();
            // The order of this list sets the index sent in every TutorialEvent.
            _tutorials = Belmera.Game.Level.Level.Instance.LevelConfig.Tutorials.ToList();

            if (_tutorials.Count != 0)
                foreach (var cond in _tutorials)
                    ((Tutorial)cond).StartListen();
            
            // The scene starts with the window and every arrow hidden.
            HideContent();
        }

        private void OnTaskManagerEvent(TaskInQueueEvent taskInQueueEvent)
        {
            // Only completed tasks matter, and only while some arrow is still shown.
            if (taskInQueueEvent.EventSubtype != TaskManagerEventType.Completed || _arrowsByObjects.Count == 0)
                return;

            // The task's Target.Target is used as the LevelObject key; the arrow pointing at that
            // object is removed.
            if (!_arrowsByObjects.ContainsKey(taskInQueueEvent.Target.Target))
                return;

            _arrows[_arrowsByObjects[taskInQueueEvent.Target.Target]].gameObject.SetActive(false);
            _arrowsByObjects.Remove(taskInQueueEvent.Target.Target);

            // When the last arrow goes, every pointed-at task is done and the tutorial closes;
            // e.g. arrows on two burning objects close after both tasks complete.
            if (_arrowsByObjects.Count == 0)
                HideTutorial();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Any event other than OnAppear from an object tagged Gizborn removes its arrow, but
            // only while the tutorial restricts tasks.
            if (levelObjectEvent.Target.TagCollection.Contains(IEnumerableExt.Yield("Gizborn"))
                && levelObjectEvent.EventSubtype != LevelObjectEventType.OnAppear
                && (_restrictedTasks?.Length ?? 0) != 0)
            {
                if (!_arrowsByObjects.ContainsKey(levelObjectEvent.Target))
                    return;

                _arrows[_arrowsByObjects[levelObjectEvent.Target]].gameObject.SetActive(false);
                _arrowsByObjects.Remove(levelObjectEvent.Target);

                if (_arrowsByObjects.Count == 0)
                    HideTutorial();
            }

            // Separately, OnDisappear removes an object's arrow for any tutorial; if the block
            // above already removed the entry, the lookup below returns.
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.OnDisappear || _arrowsByObjects.Count == 0)
                return;

            if (!_arrowsByObjects.ContainsKey(levelObjectEvent.Target))
                return;

            _arrows[_arrowsByObjects[levelObjectEvent.Target]].gameObject.SetActive(false);
            _arrowsByObjects.Remove(levelObjectEvent.Target);

            if (_arrowsByObjects.Count == 0)
                HideTutorial();
        }

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            foreach (Tutorial tut in _tutorials)
            {
                // Skips events for other conditions and for tutorials already shown.
                if (levelConditionEvent.Target != tut || _showedTutorials.Contains(tut))
                    continue;

                // Shows when the count reaches NeededCount or is exactly zero; e.g. with
                // NeededCount 3 it shows at 3 and at 0 but not at 1 or 2. The return means one
                // event shows at most one tutorial.
                if (levelConditionEvent.Target.CurrentCount >= tut.NeededCount || levelConditionEvent.Target.CurrentCount == 0)
                {
                    ShowTutorial(tut);
                    return;
                }
            }
        }

        public void HideTutorialByClickInBackgound()
        {
            // Positions with value 0 or 1 can be closed by a background click; larger positions
            // ignore it.
            if ((byte) _currentTutorial.Position > 1)
                return;

            HideTutorial();
        }

        public void HideTutorial()
        {
            if (_currentTutorial == null)
                return;

            HideContent();

            if (_triggerHandler != null)
            {
                _triggerHandler.Stop();
                _triggerHandler = null;
            }

            // Kept in a local because _currentTutorial is cleared before the event is dispatched.
            LevelCondition currentTutorial = _currentTutorial;
            _currentTutorial = null;

            // Linear search for the hidden tutorial's position; it stays -1 for an empty list and
            // ends on the last index if nothing matches.
            int index = -1;
            foreach (LevelCondition tut in _tutorials)
            {
                ++index;
                if (tut == currentTutorial)
                    break;
            }

            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, index));
            
            // Clears IgnoreMouse only when the level singleton still exists.
            if (Belmera.Game.Level.Level.Instance != null)
                Belmera.Game.Level.Level.Instance.IgnoreMouse = false;
        }

        private void HideContent()
        {
            // Clearing this here means every hide also lifts the task restriction exposed by
            // RestrictedTasks.
            _restrictedTasks = null;

            _window.gameObject.SetActive(false);

            foreach (RectTransform arrow in _arrows)
            {
                // The rotation is reset because the Ability2 branch turns arrow 0 by 180 degrees.
                arrow.eulerAngles = Vector3.zero;
                arrow.gameObject.SetActive(false);
            }
            
            _arrowGoodDeeds1.SetActive(false);
            _arrowGoodDeeds2.SetActive(false);
            _arrowAbil1.SetActive(false);
        }

        private void ShowTutorial(Tutorial tutorial)
        {
            if (Belmera.Game.Level.Level.Instance == null)
                return;

            HideContent();
            Tooltip.Instance.Hide();

            // Old object-to-arrow entries are dropped before the tutorial is marked as shown.
            _arrowsByObjects.Clear();
            _showedTutorials.Add(tutorial);

            // A persistent profile resource named tutorial below float.Epsilon keeps the window
            // closed, yet the tutorial still counts as shown and will not come back in this scene.
            var tutorialResource = ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount("tutorial");
            if (tutorialResource < float.Epsilon)
                return;

            _currentTutorial = tutorial;
            _triggerHandler?.Stop();
            _triggerHandler = null;

            _window.gameObject.SetActive(true);
            _restrictedTasks = _currentTutorial.RestrictedTasks;
            // The close button is visible only when no tasks are restricted; a CloseTrigger hides
            // it as well.
            _closeButton.gameObject.SetActive((_restrictedTasks?.Length ?? 0) == 0);

            if (_currentTutorial.CloseTrigger != null)
            {
                _closeButton.gameObject.SetActive(false);

                // The handler starts here and is stopped in HideTutorial or at the next show.
                _triggerHandler = _currentTutorial.CloseTrigger.GetHandler();
                _triggerHandler.Start();
            }

            // Tags are checked in order and only the first match applies; a tutorial tagged both
            // TutorialFire and Fire takes this branch.
            if (tutorial.TagCollection.Contains(IEnumerableExt.Yield("TutorialFire")))
            {
                _levelObjects.Clear();

                // Collects every object in the Fire state whose current state has at least one
                // task; the test is false when Tasks is null.
                foreach (LevelObject levelObject in Belmera.Game.Level.Level.Instance.LevelObjects)
                {
                    if (levelObject.CurrentStateName == "Fire")
                        if (levelObject.CurrentState.Tasks?.Count > 0)
                            _levelObjects.Add(levelObject);
                }

                if (_levelObjects.Count > 0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        // Arrow i goes half a unit above object i, converted to screen space for
                        // the UI.
                        RectTransform arrow = _arrows[i];

                        try
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        catch (System.Exception e)
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        arrow.gameObject.SetActive(true);
                        // Registers the arrow so a completed task or a disappearing object can
                        // remove it.
                        _arrowsByObjects.Add(_levelObjects[i], i);
                    }
                }
            } else if (tutorial.TagCollection.Contains(IEnumerableExt.Yield("Ability1"))) {
                _arrowAbil1.SetActive(true);
            } else if (tutorial.TagCollection.Contains(IEnumerableExt.Yield("Ability2")))
            {
                var bonusButtons = GameObject.FindObjectsOfType<BonusButton>();
                var position = default(Vector3);

                // Arrow 0 is placed 100 units below the first BonusButton found and rotated 180
                // degrees; it is not registered, so task or object events do not close this
                // tutorial.
                position = bonusButtons[0].gameObject.transform.position;

                RectTransform arrow = _arrows[0];
                
                arrow.position = position - new Vector3(0f, 100f);
                arrow.eulerAngles = new Vector3(0f, 0f, 180f);
                arrow.gameObject.SetActive(true);
            } else if (tutorial.TagCollection.Contains(IEnumerableExt.Yield("Goals"))) {
                var goalsContainer = GameObject.FindObjectOfType<LevelGoalsContainer>();
                var position = default(Vector3);

                position = goalsContainer.gameObject.transform.position;
                
                RectTransform arrow = _arrows[0];

                // Subtracting a negative offset puts the arrow 120 units above the goals
                // container.
                arrow.position = position - new Vector3(0f, -120f);
                arrow.gameObject.SetActive(true);
            }else if (tutorial.TagCollection.Contains(IEnumerableExt.Yield("Good1"))){
                _arrowGoodDeeds1.SetActive(true);
            }else if (tutorial.TagCollection.Contains(IEnumerableExt.Yield("Good2"))){
                _arrowGoodDeeds2.SetActive(true);
            } else if (tutorial.TagCollection.Contains(IEnumerableExt.Yield("Fire")))
            {
                var levelObjects = FindObjectsOfType<LevelObject>();
                var position = default(Vector3);

                // Uses the first object found in the Fire state; if there is none, position stays
                // at the world origin.
                foreach (var levelObject in levelObjects)
                {
                    if (levelObject.CurrentStateName == "Fire")
                    {
                        position = levelObject.gameObject.transform.position;
                        break;
                    }
                }

                RectTransform arrow = _arrows[0];
                
                try
                {
                    arrow.position = Camera.main.WorldToScreenPoint(position + Vector3.up / 2f);
                }
                catch (System.Exception e)
                {
                    arrow.position = Camera.main.WorldToScreenPoint(position + Vector3.up / 2f);
                }
                arrow.gameObject.SetActive(true);
            }
            else
            {
                // Default branch: fills _levelObjects with the objects matching the tutorial's
                // tags, points one arrow at each and registers them as in the TutorialFire case.
                Belmera.Game.Level.Level.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                if (_levelObjects.Count > 0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        RectTransform arrow = _arrows[i];

                        try
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        catch (System.Exception e)
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        arrow.gameObject.SetActive(true);
                        _arrowsByObjects.Add(_levelObjects[i], i);
                    }
                }
            }

            // Only the image whose index equals the Position value is shown, with the tutorial
            // sprite and localized text; e.g. Position 2 shows _images[2] and _texts[2].
            for (var i = 0; i < _images.Count; ++i)
            {
                Image image = _images[i];

                if (i == (byte) tutorial.Position)
                {
                    image.gameObject.SetActive(true);
                    image.sprite = tutorial.Image;
                    _texts[i].text = LocalizationManager.Instance.GetString(tutorial.Text);
                }
                else
                {
                    image.gameObject.SetActive(false);
                }
            }

            // Same index search as in HideTutorial; listeners receive the tutorial's position
            // within _tutorials.
            int index = -1;

            foreach (LevelCondition tut in _tutorials)
            {
                ++index;
                if (tut == tutorial)
                    break;
            }

            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, index));
        }

        private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (_triggerHandler == null)
                return;
            // Only Activate from the current close handler hides the tutorial; events from other
            // handlers are ignored.
            if (!ReferenceEquals(_triggerHandler, triggerHandlerEvent.Target))
                return;
            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.Activate)
                return;

            HideTutorial();
        }

        private void OnDestroy()
        {
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            EventManager.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);

            // Stops the listening that Init started on each tutorial.
            foreach (LevelCondition cond in _tutorials)
                ((Tutorial)cond).StopListen();
        }
    }
}
