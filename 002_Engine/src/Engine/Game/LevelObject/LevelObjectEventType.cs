namespace Belmera.Game.LevelObject
{
    public enum LevelObjectEventType
    {
        /// <summary>The state's animation has ended (an animation's event, as OnTrigger3).</summary>
        STATE_END,
        /// <summary>The new state name is set, before its components are activated.</summary>
        State_Enter,
        /// <summary>The new state is set and its components are active.</summary>
        StateChanged,
        STATE_CHANGED = StateChanged,
        CurrentStateChanged = StateChanged,
        OnAppear,
        OnDisappear,
        Disabled = OnDisappear,
        GenericEvent,
        OnTrigger3
    }
}
