/*
 * Counts toward a trigger when a level object's NavGraphAgent can reach any point tagged with the
 * trigger's TargetPointTag. Reachability is checked once on Start and again on every NavGraphEvent
 * until Stop.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    using System.Linq;
    using Belmera.Common.Events;
    using Belmera.Utils.Singleton;
    using NavGraph;
    using Triggers;
    using UnityEngine;

    public class NavGraphAgentTriggerHandler : TriggerWithLevelObjectHandler<NavGraphEvent, NavGraphEventType, NavGraph>
    {
        private NavGraphAgent _navGraphAgent;
        private NavGraphPoint[] _navGraphPoints;

        public NavGraphAgentTriggerHandler(int neededCount, NavGraphEventType eventType, Belmera.Common.Triggers.Trigger<NavGraphEvent, NavGraphEventType, NavGraph> trigger) : base(neededCount, eventType, trigger)
        {
            NeededCount = neededCount;
            EventType = eventType;
            Trigger = trigger;
        }

        /// <summary>
        /// Resolves the agent and the tagged points only once, so points tagged later are not seen.
        /// The trigger is expected to be a NavGraphAgentTrigger, and the target is expected to
        /// carry a NavGraphAgent.
        /// </summary>
        public NavGraphAgentTriggerHandler(int neededCount, NavGraphEventType eventType, Belmera.Common.Triggers.Trigger<NavGraphEvent, NavGraphEventType, NavGraph> trigger, LevelObject targetLevelObject) : base(neededCount, eventType, trigger, targetLevelObject)
        {
            NeededCount = neededCount;
            EventType = eventType;
            Trigger = trigger;
            TargetLevelObject = targetLevelObject;

            _navGraphAgent = targetLevelObject.GetComponent<NavGraphAgent>();
            // Tagged objects without a NavGraphPoint become null entries, which CheckPath skips.
            _navGraphPoints = GameObject.FindGameObjectsWithTag((trigger as NavGraphAgentTrigger).TargetPointTag).Select(go => go.GetComponent<NavGraphPoint>()).ToArray();
        }
        
        public override void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<NavGraphEvent>(OnEvent);
            CheckPath();
        }

        public override void Stop()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<NavGraphEvent>(OnEvent);
        }

        protected override void OnEvent(NavGraphEvent triggerEvent)
        {
            CheckPath();
        }

        private void CheckPath()
        {
            foreach (NavGraphPoint navGraphPoint in _navGraphPoints)
            {
                if (navGraphPoint == null)
                {
                    continue;
                }

                // A finite path length means the point is reachable. The count rises by at most
                // one per check, at the first reachable point, so repeated events can each add
                // one.
                if (SceneSingleton<NavGraph>.Instance.GetPath(_navGraphAgent, navGraphPoint.AffectedEdges) < float.MaxValue)
                {
                    IncreaseCount();
                    return;
                }
            }
        }
    }
}
