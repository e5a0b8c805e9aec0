namespace Belmera.Common.Audio
{
    /// <summary>How AudioManager changes the music: at once, or fading the old one out and the new one in.</summary>
    public enum MusicSwitchType
    {
        Instant,
        Fade,
        SMOOTH_SWITCH = Fade,
        CROSSFADE = Fade
    }
}
