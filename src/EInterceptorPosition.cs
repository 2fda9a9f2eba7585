using UnityEngine;

/// <summary>
/// Interceptor positions. Count equals 3 after Left, Middle and Right, and Free and Taken follow it
/// as 4 and 5.
/// </summary>
public enum EInterceptorPosition
{
    Left,
    Middle,
    Right,
    Count,
    Free,
    Taken
}
