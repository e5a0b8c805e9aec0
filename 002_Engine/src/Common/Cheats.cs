namespace Belmera.Common
{
    /// <summary>Developer cheats; switched on by the game (the SamIsADirtyCheater file in StreamingAssets, or the editor).</summary>
    public static class Cheats
    {
        public static bool Enabled { get; set; }
    }
}
