/*
 * Defines a serializable tutorial step that bundles a localized text key, a screen position, an
 * image, tags, tasks to restrict and a closing trigger, plus an event carrying a tutorial subtype
 * and an integer target. The trigger asset reacts to such events only when the event's integer
 * target equals its configured index.
 */
using System;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Utils.Tags;
using UnityEngine;
using Belmera.Common.Localization;
using Belmera.Game.TaskManagement;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;

namespace Level.Tutorial
{
    [Serializable]
    public class Tutorial : LevelCondition
    {
        [SerializeField,
         LocalizationKey] private string _text;

        [SerializeField]
        private Position _position;

        [SerializeField]
        private Sprite _image;

        [SerializeField]
        private TagCollection _tagCollection;

        [SerializeField]
        private Task[] _restrictedTasks;

        [SerializeField]
        private BaseTrigger _closeTrigger;

        public string Text => _text;
        public TagCollection TagCollection => _tagCollection;
        public Position Position => _position;
        public Sprite Image => _image;
        public Task[] RestrictedTasks => _restrictedTasks;
        public BaseTrigger CloseTrigger => _closeTrigger;
    }
    
    public class TutorialEvent : BaseEvent<TutorialEventType, int>
    {
        public TutorialEvent(TutorialEventType subtype, int target)
        {
            Target = target;
            EventSubtype = subtype;
        }
    }
    
    [CreateAssetMenu(menuName = "CountryHeroes/Triggers/Tutorial")]
    public class TutorialTrigger : Trigger<TutorialEvent, TutorialEventType, int>
    {
        [SerializeField]
        private int _tutorialIndex;
        public override bool EventFitsConditions(TutorialEvent triggerEvent, TriggerHandler<TutorialEvent, TutorialEventType, int> triggerHandler)
        {
            // Matching is exact equality on the index alone; the subtype and the handler are not
            // consulted, so an index of 2 fires for any subtype whose target is 2.
            return triggerEvent.Target == _tutorialIndex;
        }
    }
}
