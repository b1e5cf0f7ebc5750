using UnityEngine;

/// <summary>
/// Solid platform: touching it multiplies the runner's speed, leaving it divides it back.
/// </summary>
public class FlipPlatform : MonoBehaviour
{
    [SerializeField] private float speedMultiplier = 1.5f;

    public float GetSpeedMultipler()
    {
        return speedMultiplier;
    }
}
