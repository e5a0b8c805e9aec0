/*
 * Event about a StatedGameObjectsComponent. Its fields are set through Init rather than a
 * constructor, so a new instance stays empty until Init is called.
 */
namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    using Belmera.Common.Events;

    public class StatedGameObjectsComponentEvent : BaseEvent<StatedGameObjectsComponentEventType, StatedGameObjectsComponent>
    {
        public void Init(StatedGameObjectsComponentEventType eventSubtype, StatedGameObjectsComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
