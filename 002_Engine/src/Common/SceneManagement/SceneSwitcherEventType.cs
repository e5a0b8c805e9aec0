/*
 * Steps of a scene switch, in the order SceneSwitcher sends them.
 */
namespace Belmera.Common.SceneManagement
{
    public enum SceneSwitcherEventType
    {
        Start,
        Progress,
        FadeIn
    }
}
