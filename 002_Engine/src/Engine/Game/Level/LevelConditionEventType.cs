/*
 * Completed is sent instead of CountChanged once the count reaches NeededCount.
 */
namespace Belmera.Game.Level
{
    public enum LevelConditionEventType
    {
        CountChanged,
        Completed
    }
}
