using System.Collections;
using UnityEngine;

/// <summary>
/// Turns the runner over the top of a pole, then lets it go with the pole's exit force: on a tap
/// (ExitPole) or after one turn.
/// </summary>
public class PoleControl : MonoBehaviour, IStopControl
{
    private Controller control;
    private PolePlatform pole;

    private void Awake()
    {
        control = GetComponent<Controller>();
    }

    public void StartPole(PolePlatform pole)
    {
        if (!control.StartRide(pole, PlayerState.OnPole))
            return;
        this.pole = pole;
        StartCoroutine(Spin());
    }

    private IEnumerator Spin()
    {
        Vector3 offset = transform.position - pole.transform.position;
        offset = new Vector3(offset.x, offset.y, 0f).normalized * pole.radius;
        // Clockwise when moving right, so the runner goes over the top toward its move direction.
        float degreesPerSecond = (control.GetMoveDirection().x > 0f ? -360f : 360f) / pole.spinTime;
        for (float time = 0f; time < pole.spinTime; time += Time.deltaTime)
        {
            offset = Quaternion.Euler(0f, 0f, degreesPerSecond * Time.deltaTime) * offset;
            transform.position = pole.transform.position + offset;
            yield return null;
        }
        ExitPole();
    }

    public void ExitPole()
    {
        StopAllCoroutines();
        control.ExitRide(pole, PlayerState.OnPole);
    }

    public void StopControl()
    {
        StopAllCoroutines();
    }
}
