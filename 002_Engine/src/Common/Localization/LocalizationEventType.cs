/*
 * Kinds of localization event: strings loaded, an image loaded, or a change.
 */
namespace Belmera.Common.Localization
{
    public enum LocalizationEventType
    {
        StringsLoaded,
        ImageLoaded,
        CHANGED
    }
}
