/*
 * Fades a shader highlight value on a level object's sprites while the mouse is over it. Awake
 * subscribes to mouse events and gathers renderers through the overridable GetRenderers. The mouse
 * handler only sets a fade direction, and Update moves the value that way each frame and writes it
 * to every renderer's material.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class Highlight : MonoBehaviour
    {
        [SerializeField]
        private Material _highlightMaterial;
            
        private LevelObject _levelObject;

        private const float HighlightSpeed = 1f;
        /// <summary>
        /// Shared by all instances and looked up in the first Awake that finds renderers; 0 stands
        /// for not yet looked up.
        /// </summary>
        private static int _propertyId = 0;
        private SpriteRenderer[] _renderers;
        private float _currentHighlight = 0f;
        /// <summary>
        /// Fade direction: 1 rising, -1 falling, 0 idle. After the first hover it stays at ±1, so
        /// Update keeps writing the clamped value.
        /// </summary>
        private int _destinationHighlight = 0;

        protected virtual void Awake()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            _levelObject = GetComponent<LevelObject>();
            // Subclass overrides run here, during the base Awake.
            _renderers = GetRenderers();
            _destinationHighlight = 0;
            _currentHighlight = 0f;
            if (_renderers.Length == 0)
                return;
            if (_propertyId == 0)
                _propertyId = Shader.PropertyToID("_hl_value");
            foreach (var r in _renderers) {
                r.material = _highlightMaterial;
            }
        }

        protected virtual void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
        }

        protected virtual SpriteRenderer[] GetRenderers()
        {
            return GetComponentsInChildren<SpriteRenderer>();
        }

        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            // Mouse events before the level has started are ignored, and only events aimed at this
            // object count.
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
                return;
            var target = levelMouseEvent.Target as LevelObject;
            if (target == null || target != _levelObject)
                return;
            // Mouse enter lights the object only when NeedsHighlight agrees, but mouse exit always
            // fades out.
            if (levelMouseEvent.EventSubtype == LevelMouseEventType.OnMouseEnter && NeedsHighlight(target))
            {
                StartHighlight();
            }
            else if (levelMouseEvent.EventSubtype == LevelMouseEventType.OnMouseExit)
            {
                StopHighlight();
            }
        }

        protected virtual bool NeedsHighlight(LevelObject targetLevelObject)
        {
            // A null state or null task list makes the lifted comparison false.
            return targetLevelObject.CurrentState?.Tasks?.Count > 0;
        }

        protected virtual void StartHighlight()
        {
            _destinationHighlight = 1;
        }

        protected virtual void StopHighlight()
        {
            _destinationHighlight = -1;
        }

        void Update()
        {
            if (_renderers == null || _renderers.Length == 0)
                return;
            if (_destinationHighlight == 0)
                return;
            _currentHighlight += _destinationHighlight * HighlightSpeed * Time.deltaTime;
            if (_currentHighlight < 0f)
                _currentHighlight = 0f;
            // The value stays between 0 and 0.2. At speed 1 a full fade takes 0.2 s, so with 0.05
            // s frames it reaches 0.2 in four frames.
            if (_currentHighlight > 0.2f)
                _currentHighlight = 0.2f;
            foreach (var r in _renderers) {
                if (r != null)
                    r.material.SetFloat(_propertyId, _currentHighlight);
            }
        }
    }
}
