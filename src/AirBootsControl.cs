/*
 * Drives a character's ride on an air-boots platform. Entry reads lift values and an exit height
 * from the platform, then starts two coroutines: one turns the character toward the exit side, the
 * other applies upward lift against a fixed gravity. Lift builds below the exit height and extra
 * gravity acts above it, so the character bobs around that height until JumpOnAirBoots or
 * StopControl stops all coroutines. The jump launches the character with the platform's exit
 * force. All movement goes through the Controller fetched from the same object in Awake.
 */
using System.Collections;
using UnityEngine;

public class AirBootsControl : MonoBehaviour, IStopControl {
    Controller control;
    AirBootsPlatform airBoots;
    float airForcePower;
    float forceAcceleration;
    float maxAirForce;
    float exitPosition;
    public Vector3 exitForce { get; private set; }
    public Vector3 exitDirection { get; private set; }
    public bool moveForceState { get; private set; }
    float currentGravity;
    float gravity = 35;

    void Awake() {
        control = GetComponent<Controller>();
    }

    public void StartAirBoots(AirBootsPlatform airBoots) {
        // Ignored unless the controller accepts interactions and this platform isn't the last one
        // used, so touching the same platform again doesn't restart the ride.
        if (control.GetInteractionState()) {
            var lastPlatform = control.GetLastPlatform();
            if (airBoots != lastPlatform) {
                control.SetLastPlatform(airBoots);
                control.UpdateState(PlayerState.OnAirBoots);
                airForcePower = airBoots.GetAirForce();
                forceAcceleration = airBoots.GetForceAcceleration();
                maxAirForce = airBoots.GetMaxAirForce();
                // The exit height is the platform's top (centre y plus half its y scale) plus 1.2;
                // e.g. centre y 2 and scale y 4 give 4 + 1.2 = 5.2.
                exitPosition = airBoots.transform.position.y + airBoots.transform.localScale.y * 0.5f;
                exitPosition += 1.2f;
                exitForce = airBoots.GetExitDirection();
                // Only the sign of the exit force's x matters; zero counts as left.
                exitDirection = exitForce.x > 0 ? Vector3.right : Vector3.left;
                moveForceState = airBoots.disabledXVelocity;
                this.airBoots = airBoots;
                control.SetAnimBool("OnAirBoots", true);
                StartCoroutine(ApplyAirForce());
                StartCoroutine(UpdateRotatiton());
            }
        }
    }
    /// <summary>
    /// Turns the move direction about the y axis at 180 degrees per second for one second, then
    /// snaps to the exit direction so frame-time drift can't leave it slightly off. It is skipped
    /// when the character already faces the exit side.
    /// </summary>
    IEnumerator UpdateRotatiton() {
        Vector3 startV = control.GetMoveDirection();
        if (startV != exitDirection) {
            float timer = 1;
            float anglePerFrame = 180 / timer;
            float startAngle = 0;
            while (timer > 0) {
                Vector3 newDirection = Quaternion.Euler(0, startAngle, 0) * startV;
                startAngle += anglePerFrame * Time.deltaTime;
                control.UpdateRotation(newDirection);
                timer -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            control.UpdateRotation(exitDirection);
        }
    }

    IEnumerator ApplyAirForce() {
        float currentAirForce = airForcePower;
        Vector3 airForceDirection = currentAirForce * Vector3.up;
        currentGravity = gravity;
        // Rising phase: gravity of 35 down plus a lift that grows by forceAcceleration per second,
        // clamped to 0..maxAirForce, while x is steered toward the platform centre.
        while (transform.position.y <= exitPosition) {
            control.AddForce(currentGravity * Vector3.down, ForceMode.Acceleration);
            control.AddForce(airForceDirection, ForceMode.Acceleration);
            SetXVelocity();
            currentAirForce += forceAcceleration * Time.deltaTime;
            currentAirForce = Mathf.Clamp(currentAirForce, 0, maxAirForce);
            airForceDirection = currentAirForce * Vector3.up *1;
            yield return new WaitForEndOfFrame();
        }
        // The hover phase starts from the base lift again and lasts while the state stays
        // OnAirBoots.
        currentAirForce = airForcePower;

        while (control.GetState() == PlayerState.OnAirBoots) {
            if (transform.position.y > exitPosition) {
                // Above the exit height, gravity is tripled to 105 while still moving up and is 35
                // when falling, so the character is pulled back quickly.
                if (control.GetRigidbody().velocity.y > 0) {
                    currentGravity = gravity * 3;
                } else {
                    currentGravity = gravity * 1;
                }
                control.AddForce(currentGravity * Vector3.down, ForceMode.Acceleration);
            } else {
                control.AddForce(airForceDirection, ForceMode.Acceleration);
                currentAirForce += forceAcceleration * Time.deltaTime;
                currentAirForce = Mathf.Clamp(currentAirForce, 0, maxAirForce);
                // Below the exit height, lift builds again, but it is multiplied by 0.8 each frame
                // while rising, so it stays weaker than when falling.
                if (control.GetRigidbody().velocity.y < 0) {
                    currentAirForce *= 1;
                } else {
                    currentAirForce *= 0.8f;
                }
                airForceDirection = currentAirForce * Vector3.up * 1;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void SetXVelocity() {
        // Within 0.5 units of the platform's x centre the x velocity is zeroed; otherwise the
        // velocity is pointed toward the centre.
        if (Mathf.Abs(transform.position.x - airBoots.transform.position.x) < 0.5f) {
            control.ResetXVelocity();
        } else {
            int direction = (airBoots.transform.position - transform.position).x > 0 ? 1 : -1;
            control.SetVelocityDirection(direction);
        }
    }

    public void JumpOnAirBoots() {
        // Stops both ride coroutines first, so no more lift is added after the impulse.
        StopAllCoroutines();
        control.SetAnimBool("OnGround", false);
        control.SetAnimBool("OnAirBoots", false);
        control.SetAnimBool("isJumped", true);
        control.ResetVelocity();
        control.UpdateState(PlayerState.OnAir);
        control.SetMoveDirection(exitDirection);
        control.AddForce(exitForce, ForceMode.Impulse);
        // moveForceState holds the platform's disabledXVelocity flag, copied when the ride began.
        if (moveForceState) {
            control.DisableMoveForce();
        }
    }

    private Vector3 ClampY(Vector3 vector) {
        return new Vector3(vector.x, 0, 0);
    }

    private float GetDistancePower() {
        float dis = exitPosition - control.transform.position.y;
        float scale = airBoots.transform.localScale.y;
        dis /= scale;
        return Remap(dis, 0, 1, 0.4f, 1);
    }

    private float Remap(float value, float from1, float to1, float from2, float to2) {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    /// <summary>
    /// Only halts the coroutines; player state and animator flags stay as they were.
    /// </summary>
    public void StopControl() {
        StopAllCoroutines();
    }
}
