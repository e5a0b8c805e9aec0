/*
 * Application-wide singleton that picks the mouse cursor. Init applies the profile's cursor choice
 * and subscribes to level mouse events and cursor button events, and OnDestroy removes both
 * listeners. With the custom cursor, the active texture shows over cursor buttons and over level
 * objects whose current state has tasks, and the normal texture returns on exit. When the profile
 * asks for the system cursor, the OS cursor is used and every texture switch is skipped.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameCursor
{
    public class CursorManager : ApplicationSingleton<CursorManager>
    {
        [SerializeField] private Texture2D _normalCursor = default;
        [SerializeField] private Texture2D _activeCursor = default;
    
        protected override void Init()
        {
            UpdateSystemCursor();
            SceneSingleton<EventManager>.Instance.AddEventListener<Belmera.Game.Level.LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<CursorButtonEvent>(OnCursorButtonEvent);
        }

        protected override void OnDestroy()
        {
            // Instance may be null at teardown, in which case removal is skipped.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<Belmera.Game.Level.LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<CursorButtonEvent>(OnCursorButtonEvent);
        }

        private void OnCursorButtonEvent(CursorButtonEvent cursorButtonEvent)
        {
            // Any subtype other than MouseOut shows the active texture.
            ShowCursor(cursorButtonEvent.EventSubtype == CursorButtonEventType.MouseOut ? _normalCursor : _activeCursor);
        }

        private void OnLevelMouseEvent(Belmera.Game.Level.LevelMouseEvent levelMouseEvent)
        {
            var levelObject = levelMouseEvent.Target as LevelObject;

            // Targets that are not LevelObjects are ignored, their exits included.
            if (levelObject == null)
            {
                return;
            }

            if (levelMouseEvent.EventSubtype == Belmera.Game.Level.LevelMouseEventType.MouseExit)
            {
                ShowCursor(_normalCursor);
                return;
            }

            // Entering an object without tasks leaves whatever cursor is showing.
            if (levelObject.CurrentState?.Tasks == null || levelObject.CurrentState.Tasks.Count == 0)
            {
                return;
            }
        
            ShowCursor(_activeCursor);
        }

        public void UpdateSystemCursor()
        {
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SystemCursor)
            {
                // A null texture restores the OS default cursor.
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                // The hotspot is 2 pixels right and down from the texture's top-left corner;
                // ShowCursor uses the same offset.
                Cursor.SetCursor(_normalCursor, new Vector2(2, 2), CursorMode.Auto);
            }
        }

        private void ShowCursor(Texture2D cursorTexture)
        {
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SystemCursor)
            {
                return;
            }
        
            Cursor.SetCursor(cursorTexture, new Vector2(2, 2), CursorMode.Auto);
        }
    }
}
