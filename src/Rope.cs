using UnityEngine;

/// <summary>
/// Hanging ropes: each child is the top of one rope. The exit direction is the exit impulse.
/// </summary>
public class Rope : PlatformBase
{
    public Transform GetClosestRope(Controller control)
    {
        Transform closest = transform.GetChild(0);
        foreach (Transform rope in transform)
        {
            if (Vector3.Distance(rope.position, control.transform.position) < Vector3.Distance(closest.position, control.transform.position))
            {
                closest = rope;
            }
        }
        return closest;
    }

    public Vector3 GetExitForce()
    {
        return exitDirection;
    }
}
