using UnityEngine;

/// <summary>
/// Trigger that turns the runner to MoveDirection.
/// </summary>
public class DirectionCheck : MonoBehaviour
{
    public Vector3 MoveDirection = Vector3.right;
}
