/*
 * Event sent by a runner after it hands its backpack to the level, with the runner as target.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    using Belmera.Common.Events;

    public class RunnerBackpackEvent : BaseEvent<RunnerBackpackEventType, RunnerComponent>
    {
        public RunnerBackpackEvent(RunnerBackpackEventType eventSubtype, RunnerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
