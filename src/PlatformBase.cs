/*
 * Stores a platform's exit direction and whether horizontal velocity is disabled.
 */
using UnityEngine;

public class PlatformBase : MonoBehaviour
{
    public bool disabledXVelocity;

    public Vector3 exitDirection;

    public Vector3 GetExitDirection()
    {
        return exitDirection;
    }
}
