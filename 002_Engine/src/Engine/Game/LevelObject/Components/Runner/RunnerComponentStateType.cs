namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerComponentStateType
    {
        /// <summary>Runs to the target point, then the object takes the next state.</summary>
        Run,
        /// <summary>Runs to the target point and leaves the level.</summary>
        RunAndDestroy
    }
}
