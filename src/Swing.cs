using UnityEngine;

/// <summary>
/// A seat hanging length below its pivot. StartSwing swings it forward, toward the exit side, up
/// to maxAngle over swingTime; SwingControl keeps the runner on the seat.
/// </summary>
public class Swing : PlatformBase
{
    public float exitGravity = 25f;
    public float swingTime = 0.8f;
    [SerializeField] private float length = 3f;
    [SerializeField] private float maxAngle = 70f;
    private float endTime;

    /// <summary>
    /// A swing still moving is not restarted: a second runner takes the seat where it is.
    /// </summary>
    public void StartSwing()
    {
        if (Time.time > endTime)
            endTime = Time.time + swingTime;
    }

    public Vector3 GetSeatPosition()
    {
        float angle = maxAngle * Mathf.Sin(Mathf.Clamp01(1f - (endTime - Time.time) / swingTime) * Mathf.PI / 2f);
        Vector3 pivot = transform.position + Vector3.up * length;
        return pivot + Quaternion.Euler(0f, 0f, Mathf.Sign(exitDirection.x) * angle) * Vector3.down * length;
    }

    public Vector3 GetExitForce()
    {
        return exitDirection;
    }
}
