/*
 * Shows one level goal in the UI. LevelGoal adds a localized description key to a cancelable
 * condition. LevelGoalUI, once given a condition, writes its text, listens for condition events to
 * refresh the counter, and plays a sound and sets an animator flag when the goal is complete.
 */
using System;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Common.Audio;
using Belmera.Common.Localization;
using Belmera.Game.LevelObject;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

namespace Level
{
    [Serializable]
    public class LevelGoal : CancelableLevelCondition
    {
        [SerializeField]
        [LocalizationKey]
        private string _goalDescription;
        public string GoalDescription => _goalDescription;
    }

    public class LevelGoalUI : MonoBehaviour
    {
        [SerializeField]
        private AudioData _completeSound;

        private TextMeshProUGUI _description;

        public LevelCondition LevelCondition
        {
            // Needs Awake to have run, because UpdateGoal uses the animator, and the condition
            // must be a LevelGoal for the cast to work. Assigning a condition also subscribes to
            // condition events.
            set
            {
                _description = GetComponentInChildren<TextMeshProUGUI>();
                _levelCondition = value;
                // Counted goals get a progress suffix: a description that resolves to "Collect
                // coins", with 2 of 5 done, shows "Collect coins 2/5".
                if (_levelCondition.NeededCount > 1)
                    
                    _description.text = $"{SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription)} " +
                                                          $"{_levelCondition.CurrentCount}" +
                                                          $"/{_levelCondition.NeededCount}";
                else
                {
                    _description.text = SceneSingleton<LocalizationManager>.Instance
                        .GetString(((LevelGoal) _levelCondition).GoalDescription);
                }

                UpdateGoal();

                SceneSingleton<EventManager>.Instance
                    .AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            }
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
        }

        private Belmera.Game.Level.LevelCondition _levelCondition;
        private Animator _animator;

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            if (levelConditionEvent.Target != _levelCondition)
            {
                return;
            }

            UpdateText();

            if (_levelCondition.IsComplete)
            {
                // Plays on each matching event while the condition is complete, not only on the
                // change to complete.
                SceneSingleton<AudioManager>.Instance?.PlaySound(audioComponent: null, _completeSound);
            }

            UpdateGoal();
        }

        private void UpdateGoal()
        {
            // Drives the animator's GoalComplete bool, so the complete look follows IsComplete
            // both ways.
            _animator.SetBool("GoalComplete", _levelCondition.IsComplete);
        }

        private void UpdateText()
        {
            // Single-count goals keep the text set in the setter, since they have no counter to
            // change.
            if (_levelCondition.NeededCount > 1)
                _description.text = $"{SceneSingleton<LocalizationManager>.Instance.GetString(((LevelGoal)_levelCondition).GoalDescription)} " +
                                           $"{_levelCondition.CurrentCount}" +
                                           $"/{_levelCondition.NeededCount}";
        }
    }
}
