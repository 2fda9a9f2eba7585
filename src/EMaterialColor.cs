using UnityEngine;

/// <summary>
/// Three material color roles: Foreground, Background and Structure.
/// </summary>
public enum EMaterialColor
{
    Foreground,
    Background,
    Structure
}
