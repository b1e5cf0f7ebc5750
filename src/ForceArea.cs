using UnityEngine;

/// <summary>
/// Trigger that pushes the runner (as an acceleration) on entering and every step inside.
/// </summary>
public class ForceArea : MonoBehaviour
{
    [SerializeField] private Vector3 force = new Vector3(0f, 50f, 0f);
    [SerializeField] private bool wallDirectionState;

    public void ApplyAreaForce(Controller control)
    {
        control.SetAreaForce(force, wallDirectionState);
    }
}
