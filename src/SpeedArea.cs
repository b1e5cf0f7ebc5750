using UnityEngine;

/// <summary>
/// Trigger that multiplies the runner's speed on entering.
/// </summary>
public class SpeedArea : MonoBehaviour
{
    [SerializeField] private float speedMultiplier = 1.5f;

    public float GetSpeedMultiplier()
    {
        return speedMultiplier;
    }
}
