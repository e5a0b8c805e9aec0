/// <summary>
/// Enumeration of three values, A, B and C, valued 0 to 2 in order.
/// </summary>
public enum HobNum {
    A, B, C
}
