/*
 * Links highlights across objects that share a CommunicationHighlight value. Hovering any one of
 * them lights it and dispatches a HighlightEvent carrying that value, and every listener with the
 * same value mirrors the start or stop.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class HighlightCommunication : Highlight
    {
        [Header("Communication")]
        [SerializeField]
        protected CommunicationHighlight communicationHighlight;
        
        private bool _isStartHighlight;

        protected override void Awake()
        {
            base.Awake();
            SceneSingleton<EventManager>.Instance.AddEventListener<HighlightEvent>(OnHighlightEvent);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<HighlightEvent>(OnHighlightEvent);
        }

        protected override bool NeedsHighlight(LevelObject targetLevelObject)
        {
            // Any hover lights the object, whether or not it has tasks.
            return true;
        }

        protected override void StartHighlight()
        {
            base.StartHighlight();
            // Dispatched on every start, including starts caused by another instance's event.
            SceneSingleton<EventManager>.Instance.DispatchEvent(new HighlightEvent(HighlightEventType.Activ, communicationHighlight));
        }

        protected override void StopHighlight()
        {
            base.StopHighlight();
            SceneSingleton<EventManager>.Instance.DispatchEvent(new HighlightEvent(HighlightEventType.Deactiv, communicationHighlight));
        }
        
        private void OnHighlightEvent(HighlightEvent highlightEvent)
        {
            // _isStartHighlight is set before StartHighlight, which dispatches the same event
            // again. A repeat that arrives while the flag already matches is ignored, which ends
            // the relay instead of re-dispatching without end.
            if (highlightEvent.EventSubtype == HighlightEventType.Activ && !_isStartHighlight && 
                highlightEvent.Target == communicationHighlight)
            {
                _isStartHighlight = true;
                StartHighlight();
            }
            else if (highlightEvent.EventSubtype == HighlightEventType.Deactiv && _isStartHighlight && 
                     highlightEvent.Target == communicationHighlight)
            {
                _isStartHighlight = false;
                StopHighlight();
            }
        }
    }

    /// <summary>
    /// Event payload: the start or stop subtype plus the CommunicationHighlight value that
    /// identifies the linked group.
    /// </summary>
    public class HighlightEvent : BaseEvent<HighlightEventType, CommunicationHighlight>
    {
        public HighlightEvent(HighlightEventType subtype, CommunicationHighlight target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }
}
