using UnityEngine;

/// <summary>
/// Launches a runner that lands on it from a jump. The exit direction is the jump direction.
/// </summary>
public class Trampoline : PlatformBase
{
    public Vector3 GetMoveDirection()
    {
        return exitDirection.x >= 0f ? Vector3.right : Vector3.left;
    }

    public Vector3 GetJumpDirection()
    {
        return exitDirection;
    }
}
