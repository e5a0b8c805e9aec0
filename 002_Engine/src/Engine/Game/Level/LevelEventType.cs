namespace Belmera.Game.Level
{
    public enum LevelEventType
    {
        /// <summary>The level has started for the first time: its objects may begin their work.</summary>
        CellCreated,
        /// <summary>Every win condition is complete.</summary>
        LevelWon,
        /// <summary>The level is over (won or lost).</summary>
        LevelFinished
    }
}
