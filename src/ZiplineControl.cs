/*
 * Attaches the player to a zipline, rides it for a computed time, then drops the player off into
 * the air. StartZipline checks several conditions and then sets the speed multiplier, state,
 * direction, rotation and animation on the Controller. It places the player a fixed offset from
 * the line and starts a timed exit coroutine. The ZiplineExit coroutine and JumpOnZipline run the
 * same exit steps: the reciprocal speed multiplier, an upward impulse, a horizontal direction, the
 * OnAir state and zeroed z. StopControl only cancels the pending timed exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZiplineControl : MonoBehaviour, IStopControl
{
    private Controller control;

    /// <summary>
    /// Kept from StartZipline so that both exit paths pass the reciprocal of the same value.
    /// </summary>
    private float multiplier;

    private void Awake()
    {
        control = GetComponent<Controller>();
    }

    public void StartZipline(Zipline zipline)
    {
        if (!control.GetInteractionState())
            return;
        PlatformBase lastPlatform = control.GetLastPlatform();
        if(zipline == lastPlatform)
            return;

        var closestPoint = zipline.GetClosestPoint(transform.position);

        var distance = transform.position - closestPoint;

        // The player must be at or below the line's closest point. Approaching from above is
        // ignored.
        if (distance.y > 0 )
            return;
        
        var minDistance = 1.3f;
        // Positions nearer than 1.3 to the line are ignored. That same distance is used for the
        // hanging offset below.
        if (distance.magnitude < minDistance)
            return;

        control.UpdateSpeedMultiplier(zipline.GetZiplineMultiplier());

        control.UpdateState(PlayerState.OnZipline);
        control.SetMoveDirection(zipline.GetZiplineDirection());
        
        var rotationDirection = zipline.GetZiplineDirection().x > 0 ? Vector3.right : Vector3.left;
        control.UpdateRotation(rotationDirection);

        control.SetAnimBool("OnZipline", true);
        control.SetLastPlatform(zipline);

        // Ride time is the remaining distance from the attach point to the finish, divided by the
        // move speed times the zipline factor.
        var time = CalculateZiplineExit(zipline.GetFinishPosition(), closestPoint, zipline.GetZiplineMultiplier());

        multiplier = zipline.GetZiplineMultiplier();
        StartCoroutine(ZiplineExit(time));

        // Keeps the player's offset direction from the line but sets its length to 1.3. For
        // example, an offset of (0, -2, 0) becomes (0, -1.3, 0).
        distance = distance.normalized * minDistance;
        
        control.transform.position = closestPoint + distance;// fix position
        control.transform.position = new Vector3(control.transform.position.x,
                control.transform.position.y, 0);// fix position

        control.ResetAnimOffset();

    }

    private float CalculateZiplineExit(Vector3 finishPosition, Vector3 closestPosition, float ziplineMultiplier)
    {
        return (finishPosition - closestPosition).magnitude / (control.GetMoveSpeed() * ziplineMultiplier);
    }

    private IEnumerator ZiplineExit(float exitTime)
    {
        yield return new WaitForSeconds(exitTime);

        control.UpdateSpeedMultiplier(1 / multiplier);

       UpdateDirection();

        control.SetAnimBool("OnZipline", false);
        control.UpdateState(PlayerState.OnAir);
        control.UpdatePlayerPosition();
        control.transform.position = new Vector3(control.transform.position.x, 
            control.transform.position.y, 0);

    }

    private void UpdateDirection()
    {
        control.AddForce(Vector3.up * 3.5f, ForceMode.Impulse);
        // Collapses the zipline's diagonal direction to pure right or left. Anything not pointing
        // right becomes left.
        if (Vector3.Dot(Vector3.right, control.GetMoveDirection()) > 0)
        {
            control.SetMoveDirection(Vector3.right);
        }
        else
        {
            control.SetMoveDirection(Vector3.left);
        }
    }

    public void JumpOnZipline()
    {
        // Cancels the timed exit so the exit steps are not applied a second time after an early
        // jump.
        StopAllCoroutines();
        control.UpdateSpeedMultiplier(1 / multiplier);
        UpdateDirection();
        control.SetAnimBool("OnZipline", false);
        control.UpdateState(PlayerState.OnAir);
        control.UpdatePlayerPosition();
        control.transform.position = new Vector3(control.transform.position.x,
            control.transform.position.y, 0);
    }

    public void StopControl()
    {
        StopAllCoroutines();
    }
}
