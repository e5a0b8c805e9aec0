/*
 * Points the shared arrow at a tagged level object when the level object this component sits on is
 * clicked in a chosen state. The click listener ignores clicks on other objects and looks the
 * target up by tag through the level. It then converts the target's world position to screen
 * coordinates for ArrowPositionShotToGizborn.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Level
{
    public class CheckClickToGizborn : MonoBehaviour
    {
        [SerializeField, StatesListSelector] private string nameState;

        [Header("Find Object to Tag")]
        [SerializeField, CoreTag]
        private TagCollection tagCollection;

        private LevelObject _levelObject;

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnMouseEventClick);
            _levelObject = GetComponent<LevelObject>();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnMouseEventClick);
        }

        private void OnMouseEventClick(LevelMouseEvent levelMouseEvent)
        {
            if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseClick)
            {
                // Only a click whose target is the LevelObject found in Start goes further.
                LevelObject clickedObject = levelMouseEvent.Target as LevelObject;
                
                if (clickedObject != _levelObject)
                    return;

                // The tag lookup and its error log run before the state check, so a missing tagged
                // object is logged on every click of this object, whatever its state.
                LevelObject gizbornObj = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectByTags(tagCollection);
                
                if (gizbornObj == null)
                {
                    Debug.LogError("Not LeveObject To Tag");
                    return;
                }

                // State names are compared exactly; the arrow moves only while this object is in
                // the state picked in the inspector.
                if (_levelObject.CurrentStateName != nameState) return;

                Vector3 screenPos = Camera.main.WorldToScreenPoint(gizbornObj.transform.position);

                SceneSingleton<ArrowPositionShotToGizborn>.Instance.SetArrowPosition(screenPos);
            }
        }
    }
}
