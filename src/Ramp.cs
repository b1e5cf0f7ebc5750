using UnityEngine;

/// <summary>
/// Solid slope: touching it sets the runner's move direction to the ramp's.
/// </summary>
public class Ramp : MonoBehaviour
{
    [SerializeField] private Vector3 rampDirection = Vector3.right;

    public Vector3 GetRampDirection()
    {
        return rampDirection.normalized;
    }
}
