using UnityEngine;

/// <summary>
/// A bar the runner turns around (PoleControl). The exit direction is the exit impulse.
/// </summary>
public class PolePlatform : PlatformBase
{
    public float radius = 1.2f;
    public float spinTime = 0.8f;

    public Vector3 GetExitForce()
    {
        return exitDirection;
    }
}
