/*
 * What a trigger handler reports. Action and Activate are other names for TriggerFullFilled.
 */
namespace Belmera.Common.Triggers
{
    public enum TriggerHandlerEventType
    {
        CountChanged,
        TriggerFullFilled,
        Action = TriggerFullFilled,
        Activate = TriggerFullFilled
    }
}
