namespace Belmera.Game.Bonuses
{
    public enum BonusEventType
    {
        /// <summary>Activation is asked, before the bonus acts.</summary>
        Begin,
        /// <summary>The bonus acts.</summary>
        Start,
        /// <summary>Its duration runs on.</summary>
        Progress,
        Finish
    }
}
