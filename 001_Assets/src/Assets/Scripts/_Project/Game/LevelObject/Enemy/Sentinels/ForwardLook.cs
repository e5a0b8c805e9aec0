/*
 * Four facing directions valued 1 to 4, so none equals the default 0.
 */
namespace Sentinels 
{
    public enum ForwardLook
    {
        lookUp = 1,
        lookDown = 2,
        lookRight = 3,
        lookLeft = 4
    }
}
