using System.Collections;
using UnityEngine;

/// <summary>
/// Climbs the runner up the ladder's middle until a LadderExit or a tap lets it off (ExitLadder),
/// at the latest at the ladder's top.
/// </summary>
public class LadderControl : MonoBehaviour, IStopControl
{
    private Controller control;
    private LadderPlatform ladder;

    private void Awake()
    {
        control = GetComponent<Controller>();
    }

    public void StartLadder(LadderPlatform ladder)
    {
        if (!control.StartRide(ladder, PlayerState.OnLadder))
            return;
        this.ladder = ladder;
        StartCoroutine(Climb());
    }

    private IEnumerator Climb()
    {
        transform.position = new Vector3(ladder.transform.position.x, transform.position.y, 0f);
        float top = ladder.GetComponent<Collider>().bounds.max.y;
        while (transform.position.y < top)
        {
            transform.position += Vector3.up * (ladder.climbSpeed * Time.deltaTime);
            yield return null;
        }
        ExitLadder();
    }

    public void ExitLadder()
    {
        StopAllCoroutines();
        control.ExitRide(ladder, PlayerState.OnLadder);
    }

    public void StopControl()
    {
        StopAllCoroutines();
    }
}
