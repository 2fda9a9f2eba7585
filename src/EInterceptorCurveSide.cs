using UnityEngine;

/// <summary>
/// Two sides for an interceptor curve: Left (0) and Right (1).
/// </summary>
public enum EInterceptorCurveSide
{
    Left,
    Right
}
