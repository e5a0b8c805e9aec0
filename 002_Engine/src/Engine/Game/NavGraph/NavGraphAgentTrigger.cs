/*
 * Configures a trigger on nav graph events. Its handler watches one agent level object, which is
 * looked up by tags in the current Level each time a handler is made. The point to reach is named
 * by a tag that the handler can read through TargetPointTag.
 */
namespace Belmera.Game.NavGraph
{
    using Belmera.Common.Triggers;
    using Belmera.Utils.Singleton;
    using Belmera.Utils.Tags;
    using LevelObject;
    using LevelObject.Components.Runner;
    using UnityEngine;

    /// <summary>Fires once the agent of the level object with the agent tags has a path to a point tagged TargetPointTag.</summary>
    [CreateAssetMenu(menuName = "Belmera/Trigger/Nav graph agent trigger")]
    public class NavGraphAgentTrigger : TriggerWithLevelObject<NavGraphEvent, NavGraphEventType, NavGraph>
    {
        #region [ Inspector properties ]
        [SerializeField] TagCollection _agentTags = new TagCollection();
        [SerializeField] string _targetPointTag;
        #endregion

        public string TargetPointTag => _targetPointTag;

        public override ITriggerHandler GetHandler()
        {
            // With no Level in the scene, or no object carrying these tags, this is null and the
            // handler is built without an agent.
            LevelObject agentLevelObject = SceneSingleton<Level.Level>.Instance?.GetLevelObjectByTags(_agentTags);
            return agentLevelObject == null
                ? new NavGraphAgentTriggerHandler(NeededCount, EventType, this)
                : new NavGraphAgentTriggerHandler(NeededCount, EventType, this, agentLevelObject);
        }

        /// <summary>
        /// Nav graph events carry no level object of their own here, so null is returned for every
        /// event.
        /// </summary>
        protected override LevelObject GetEventLevelObject(NavGraphEvent triggerEvent) => null;
    }
}
