namespace Belmera.Game.Level
{
    using Belmera.Common.Triggers;
    using UnityEngine;

    /// <summary>Counts the level's own events (e.g. <see cref="LevelEventType.LevelWon"/> as a level's end trigger).</summary>
    [CreateAssetMenu(menuName = "Belmera/Trigger/Level trigger", fileName = "LevelTrigger")]
    public class LevelTrigger : Trigger<LevelEvent, LevelEventType, Level>
    {
        public override bool EventFitsConditions(LevelEvent triggerEvent, TriggerHandler<LevelEvent, LevelEventType, Level> triggerHandler) => true;
    }
}
