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
    private float startTime;

    public void StartSwing()
    {
        startTime = Time.time;
    }

    public Vector3 GetSeatPosition()
    {
        float angle = maxAngle * Mathf.Sin(Mathf.Clamp01((Time.time - startTime) / swingTime) * Mathf.PI / 2f);
        Vector3 pivot = transform.position + Vector3.up * length;
        return pivot + Quaternion.Euler(0f, 0f, Mathf.Sign(exitDirection.x) * angle) * Vector3.down * length;
    }

    public Vector3 GetExitForce()
    {
        return exitDirection;
    }
}
