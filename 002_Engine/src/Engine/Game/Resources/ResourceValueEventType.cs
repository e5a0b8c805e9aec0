/*
 * Has one event kind; the other two names are aliases of that same value.
 */
namespace Belmera.Game.Resources
{
    public enum ResourceValueEventType
    {
        ValueChanged,
        ValueChange = ValueChanged,
        valueChanged = ValueChanged
    }
}
