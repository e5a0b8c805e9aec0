namespace Belmera.Game.Level
{
    public enum LevelMouseEventType
    {
        MouseClick,
        CLICK = MouseClick,
        MouseEnter,
        OnMouseEnter = MouseEnter,
        MouseExit,
        OnMouseExit = MouseExit,
        /// <summary>Every frame while the pointer rests on the object.</summary>
        MouseOver
    }
}
