using UnityEngine;

/// <summary>
/// The lap line: a runner crossing it along the finish direction ends a lap.
/// </summary>
public class LevelFinish : MonoBehaviour
{
    [SerializeField] private Vector3 finishDirection = Vector3.right;

    public Vector3 GetFinishDirection()
    {
        return finishDirection;
    }
}
