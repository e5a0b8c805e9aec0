/*
 * Gives the work component's states a single state type, Work.
 */
namespace Belmera.Game.LevelObject.Components.Work
{
    public enum WorkComponentStateType
    {
        Work
    }
}
