/*
 * Seven highlight kinds, valued 0 to 6 in the order listed.
 */
namespace Level
{
    public enum CommunicationHighlight
    {
        Catapulta,
        Ballista,
        Trebuchet,
        Kelt,
        Slow,
        Fear,
        Ban
    }
}
