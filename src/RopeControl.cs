using System.Collections;
using UnityEngine;

/// <summary>
/// Hangs the runner on the rope it touched and swings it forward around the rope's top until a
/// RopeExit or a tap lets it go (ExitRope), at the latest when the rope is level with its top.
/// </summary>
public class RopeControl : MonoBehaviour, IStopControl
{
    [SerializeField] private float swingSpeed = 100f;
    private Controller control;
    private Rope rope;

    private void Awake()
    {
        control = GetComponent<Controller>();
    }

    public void StartRope(Transform ropeTop)
    {
        Rope rope = ropeTop.parent.GetComponent<Rope>();
        if (!control.StartRide(rope, PlayerState.OnRope))
            return;
        this.rope = rope;
        StartCoroutine(SwingOnRope(ropeTop));
    }

    private IEnumerator SwingOnRope(Transform ropeTop)
    {
        // The runner takes the rope right under its top.
        Vector3 offset = Vector3.down * (ropeTop.position.y - transform.position.y);
        float degreesPerSecond = control.GetMoveDirection().x > 0f ? swingSpeed : -swingSpeed;
        while (offset.y < 0f)
        {
            offset = Quaternion.Euler(0f, 0f, degreesPerSecond * Time.deltaTime) * offset;
            transform.position = ropeTop.position + offset;
            yield return null;
        }
        ExitRope();
    }

    public void ExitRope()
    {
        StopAllCoroutines();
        control.ExitRide(rope, PlayerState.OnRope);
    }

    public void StopControl()
    {
        StopAllCoroutines();
    }
}
