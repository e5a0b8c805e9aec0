/*
 * Event sent at each scene-switch step. Progress defaults to 0 and is set to 1 only on the
 * Progress event.
 */
using Belmera.Common.Events;

namespace Belmera.Common.SceneManagement
{
    public class SceneSwitcherEvent : BaseEvent<SceneSwitcherEventType, SceneSwitcher>
    {
        public SceneSwitcherEvent(SceneSwitcherEventType eventSubtype, SceneSwitcher target, float progress = 0f)
        {
            EventSubtype = eventSubtype;
            Target = target;
            Progress = progress;
        }

        /// <summary>Loading progress, 0 to 1.</summary>
        public float Progress { get; }
    }
}
