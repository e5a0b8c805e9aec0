/// <summary>
/// Three level kinds, level, bonus and looting, valued 0 to 2.
/// </summary>
public enum LevelTypes
{
    level,
    bonus,
    looting
}
