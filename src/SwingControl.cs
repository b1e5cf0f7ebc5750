using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the runner on the swing's seat for the swing time, then jumps it off (ExitSwing, also on
/// a tap) the way PhysicsSimulation previews it: exit gravity, then the swing jump.
/// </summary>
public class SwingControl : MonoBehaviour, IStopControl
{
    private Controller control;
    private Swing swing;

    private void Awake()
    {
        control = GetComponent<Controller>();
    }

    public void StartSwing(Swing swing)
    {
        if (!control.StartRide(swing, PlayerState.OnSwing))
            return;
        this.swing = swing;
        StartCoroutine(Ride());
    }

    private IEnumerator Ride()
    {
        for (float time = 0f; time < swing.swingTime; time += Time.deltaTime)
        {
            transform.position = swing.GetSeatPosition();
            yield return null;
        }
        ExitSwing();
    }

    public void ExitSwing()
    {
        StopAllCoroutines();
        control.ExitRide(swing, PlayerState.OnSwing);
    }

    public void StopControl()
    {
        StopAllCoroutines();
    }
}
