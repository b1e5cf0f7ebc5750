using UnityEngine;

/// <summary>
/// Trigger that moves the runner to the target.
/// </summary>
public class Teleport : MonoBehaviour
{
    [SerializeField] private Transform target;

    public void TeleportPlayer(Controller control)
    {
        control.transform.position = target.position;
    }
}
