namespace Belmera.Game.LevelObject
{
    public enum LevelObjectEventType
    {
        /// <summary>The object has left its state (the name is still the old one).</summary>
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
