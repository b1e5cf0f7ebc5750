using UnityEngine;

/// <summary>
/// Ground that keeps the speed multiplier (CollisionCheck). Starting further from its exit end
/// gives more power: from 1 at that end to maxPower at the other.
/// </summary>
public class SlidePlatform : PlatformBase
{
    [SerializeField] private float maxPower = 2f;

    public float GetSlidePower(Vector3 groundPosition)
    {
        float along = Vector3.Dot(groundPosition - transform.position, exitDirection.normalized);
        float halfLength = transform.localScale.x / 2f;
        return Mathf.Lerp(1f, maxPower, Mathf.InverseLerp(halfLength, -halfLength, along));
    }
}
