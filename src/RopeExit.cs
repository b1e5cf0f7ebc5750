using UnityEngine;

/// <summary>
/// Trigger that lets a runner on a rope go (CollisionManager calls RopeControl.ExitRope).
/// </summary>
public class RopeExit : MonoBehaviour
{
}
