/*
 * Works out the player's movement state from physics probes and forwards many calls to the
 * Controller. UpdatePlayerState first applies any new break forces, then casts down for ground,
 * then casts along the move direction for a wall, and otherwise marks the player airborne. Each
 * branch also decides whether the speed multiplier returns to 1, which a SlidePlatform prevents.
 * usedCollisions makes each collider's break force apply once until ResetColliders clears the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionCheck : MonoBehaviour
{
    [SerializeField] private Controller control;
    [SerializeField] private CapsuleCollider coll;
    [SerializeField] private Rigidbody rigid;
    public LayerMask groundLayerMask;

    private List<Collider> usedCollisions = new List<Collider>();
    public void UpdatePlayerState()
    {
        Vector3 center = transform.position;
        // Reaches 0.1 past half the capsule height, so a height of 2 probes 1.1 down from the
        // center.
        float rayDistance = coll.height / 2f + 0.1f;
        float boxDistance = (transform.localScale.x / 2f) + 0.1f;
        // The box has zero width and depth, and its half-height is 80 percent of half the capsule
        // height: a height of 2 gives 0.8, so the sweep covers a band shorter than the capsule.
        float height = (coll.height / 2f) * 0.8f;
        float velocityY = rigid.velocity.y;
      
        CheckCollisions();
        RaycastHit hit;
        // Ground counts only while the player is not rising at 0.1 or faster, so a jump that is
        // leaving the floor is not set to OnGround.
        if (Physics.Raycast(center, Vector3.down, out hit, rayDistance, groundLayerMask) && velocityY < 0.1f)
        {
            if (control.GetState() == PlayerState.ClimbingDown || control.GetState() == PlayerState.ClimbingUp)
            {
                // Landing from a wall reverses direction unless an area force is applied and the
                // wall direction state is false.
                if (!control.IsAreaForceApplyed() || control.GetWallDirectionState())
                {
                    control.ReverseMoveDirection();
                }
            }           
            control.SetDoubleJumpState(false);
            control.ResetLastPlatform();
            control.UpdateState(PlayerState.OnGround);          
            if (!hit.collider.GetComponent<SlidePlatform>())
            {
                control.SetSpeedMultiplier(1f);
            }
            return;
        }        
        // The wall probe sweeps only half the x scale plus 0.1 along the move direction.
        if (Physics.BoxCast(center, Vector3.up * height, control.GetMoveDirection(), out hit, transform.rotation, boxDistance, groundLayerMask))
        {
            bool slidePlatform = hit.collider.GetComponent<SlidePlatform>();
            // Touching a slide platform sideways leaves the state and the multiplier untouched.
            if (slidePlatform)
            {
                return;
            }
            control.SetDoubleJumpState(true);
            control.CheckFirstTouch();
            control.ResetLastPlatform();
            // This is true when the last jump was less than 0.2 seconds ago.
            bool lastJumpTimeOver = Time.time - control.GetLastJumpTime() < 0.2f;
            if (control.IsAreaForceApplyed() && control.GetWallDirectionState() && lastJumpTimeOver)
            {
                control.ResetAreaForce();
            }
            if (!slidePlatform)
            {
                control.SetSpeedMultiplier(1f);
            }
            if (velocityY > 0f)
            {
                control.UpdateState(PlayerState.ClimbingUp);
                return;
            }
            if (velocityY < 0f)
            {
                // Climb time is recorded only on the first frame of sliding down, not on every
                // frame.
                if (control.GetState() != PlayerState.ClimbingDown)
                {
                    control.UpdateClimbTime();
                }
                control.UpdateState(PlayerState.ClimbingDown);
                return;
            }
            
        }
        // A vertical velocity of exactly zero against a wall also reaches this point.
        if (control.GetState() != PlayerState.OnAir)
        {
            control.UpdateState(PlayerState.OnAir);
        }
        //************************** slidePlatform Control*************
        if (control.GetState() != PlayerState.OnAir)
        {
            return;
        }
        // While airborne, the multiplier resets unless a slide platform lies within rayDistance
        // plus 5 below.
        if(Physics.Raycast(center, Vector3.down, out hit, rayDistance + 5f, groundLayerMask))       
        {                        
            if (!hit.collider.GetComponent<SlidePlatform>())
            {
                control.SetSpeedMultiplier(1f);                
            }
        }
        else                    
        {
            control.SetSpeedMultiplier(1f);
        }
        
    }
    public Vector3 GroundPosition()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, groundLayerMask))
        {
            // Adds half the capsule height, so the result is where the center would rest; with
            // nothing below, it returns the world origin.
            return hit.point + Vector3.up * (coll.height / 2f);
        }
        return Vector3.zero;
    }

    private void CheckCollisions()
    {
        Collider[] cols = coll.OverlapCapsule(-5);
        foreach(Collider col in cols)
        {
            // Colliders already handled are skipped. The loop stops after the first break force,
            // which leaves later colliders unrecorded until the next call.
            if (usedCollisions.IndexOf(col) != -1)
            {
                continue;
            }
            usedCollisions.Add(col);
            BreakForce force = col.gameObject.GetComponent<BreakForce>();
            if (force)
            {
                print("break force");
                control.AddSimulationForce(force.GetBreakDirection(), ForceMode.VelocityChange);
                break;
            }
        }               
    }

    public bool CheckMoveSpeed()
    {
        // True when horizontal speed is within 5 percent of move speed in either direction: a move
        // speed of 10 and an x velocity of -9.6 give |0.96 - 1| = 0.04.
        return Mathf.Abs(Mathf.Abs(control.GetRigidbody().velocity.x / control.GetMoveSpeed()) - 1f) <= 0.05f;
    }
    
    public void ResetColliders()
    {
        usedCollisions.Clear();
    }
    public float GetHalfPlayerHeight()
    {
        return coll.height / 2f;
    }
    public void NormalJump()
    {
        control.SimulateJump();        
    }
    
    public void DoubleJump()
    {
        control.SimulateSecondJump();
    }
    public void TrampolineJump(Vector3 jumpDirection)
    {
        control.TrampolineSimulate(jumpDirection);
    }
    public void SetDefultSpeed()
    {
        control.SetDefaultSpeed();
    }
    
    public void UpdatePhysics(float timeStep)
    {
        control.SimulatePhysics(timeStep);
    }
    public Rigidbody GetRigid()
    {
        return rigid;
    }

    public void ResetRigid()
    {
        control.ResetVelocity();
        control.ResetDisabledForces();
        control.UpdateSpeedMultiplier(1f);
    }

    public void ResetVelocity()
    {
        control.ResetVelocity();
    }

    public PlayerState GetPlayerState()
    {
        return control.GetState();
    }

    public void SwingJump(Vector3 force)
    {
        control.SwingJumpSimulate(force);
    }
    public void SetPlayerPosition(Vector3 newPosition)
    {
        rigid.MovePosition(newPosition);
    }

    public void SetPlayerState(PlayerState newState)
    {
        control.UpdateState(newState);
    }
    public bool PlayerOnWall()
    {
        return control.GetState() == PlayerState.ClimbingDown || control.GetState() == PlayerState.ClimbingUp;
    }
    public void ChanceDirection()
    {
        control.ReverseMoveDirection();
    }
    public void SetDirection(Vector3 direction)
    {
        control.SetMoveDirection(direction);
    }
    public float PlayerSpeedMultiplier()
    {
        return control.GetSpeedMultiplier();
    }

    public void DisableMoveForce(float gravity)
    {
        control.DisableMoveForceSimulate(gravity);
    }
    public void DisableMoveForce()
    {
        control.DisableMoveForceSimulate();
    }
    public void AddForce(Vector3 force, ForceMode mode)
    {
        control.AddSimulationForce(force, mode);
    }
    public void UpdateSpeedMultiplier(float multiplier)
    {
        control.UpdateSpeedMultiplier(multiplier);
    }
}
