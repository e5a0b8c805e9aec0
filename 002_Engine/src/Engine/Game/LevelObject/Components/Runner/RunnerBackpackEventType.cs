namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerBackpackEventType
    {
        /// <summary>The runner reached its target and handed what it carried to the level.</summary>
        Unloaded
    }
}
