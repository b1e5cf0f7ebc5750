/*
 * Records the path a test player would follow through a jump, wall climb or platform exit by
 * stepping physics by hand. Each simulation turns off Physics.autoSimulation, resets the player's
 * rigidbody and colliders, applies a launch, and then calls Physics.Simulate with fixedDeltaTime
 * up to 1200 times. Before each step it appends the player's position to movePoints, and it stops
 * once the player lands or, in most cases, touches a wall. The platform simulations return a copy
 * of the path. JumpSimulation instead keeps it and sets doubleJumpEnable, and DoubleJump later
 * cuts that path at doubleJumpRange and extends it. ResetPlayer restores the saved start position
 * and state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PhysicsSimulation : MonoBehaviour
{
    /// <summary>
    /// Horizontal facing applied by the parameterless UpdatePlayerDirection before normal jumps and
    /// wall climbs.
    /// </summary>
    public enum Direction
    {
        right,
        left
    }

    public Direction startDirection = Direction.right;
    /// <summary>
    /// Body moved and stepped by every simulation; it must be assigned before any of them runs.
    /// </summary>
    public CollisionCheck testPlayer;
    /// <summary>
    /// When false, JumpSimulation, JumpAndClimbSimulation and DoubleJump move the player back to
    /// startPosition afterwards; the other simulations never read it.
    /// </summary>
    public bool updatePlayerPosition = false;

    /// <summary>
    /// Position captured before the latest simulation; DoubleJump does not set it, so it restores
    /// the position saved by the preceding jump.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// Saved only by JumpSimulation, JumpAndClimbSimulation and ClimbWall, and read only by
    /// ResetPlayer.
    /// </summary>
    private PlayerState startState;

    [HideInInspector]
    public bool doubleJumpEnable = false;
    [HideInInspector]
    [Range(0f, 1f)]
    public float doubleJumpRange;

    private static PhysicsSimulation instance;

    /// <summary>
    /// Shared path buffer; the platform simulations clear it, while DoubleJump trims it and appends
    /// to it.
    /// </summary>
    private List<Vector3> movePoints = new List<Vector3>();

    public static PhysicsSimulation Instance
    {
        get 
        {
            if (instance == null)
            {
                // Looked up once with FindObjectOfType and cached; stays null while no
                // PhysicsSimulation exists in the scene.
                instance = (PhysicsSimulation)FindObjectOfType(typeof(PhysicsSimulation));
            }

            return instance;
        }
    }

    /// <summary>
    /// Simulates a normal jump from the current position and ends on landing after more than 0.1 s
    /// or on wall contact. The recorded path is kept for DoubleJump.
    /// </summary>
    public void JumpSimulation()
    {
        UpdatePlayerDirection();
        startPosition = testPlayer.transform.position;
        startState = testPlayer.GetPlayerState();
        // With automatic simulation off, only the explicit Physics.Simulate calls below advance
        // the scene, so every step can be recorded.
        Physics.autoSimulation = false;

        movePoints.Clear();
        float simulationTime = 0f;
        // At Unity's default fixedDeltaTime of 0.02 s, this caps a simulation at 24 s.
        int maxFrames = 1200;

        //jump in simulation
        testPlayer.ResetRigid();
        testPlayer.SetDefultSpeed();
        testPlayer.ResetColliders();
        testPlayer.NormalJump();
        for (int i = 0; i < maxFrames; i++)
        {
            // Position is stored before the step, so the first point is the launch point and the
            // position after the final step is never appended.
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;
            // The 0.1 s guard keeps the first frames, when the player may still count as grounded,
            // from ending the jump.
            if ((testPlayer.GetPlayerState() == PlayerState.OnGround && simulationTime > 0.1f) || testPlayer.PlayerOnWall())
            {
                break;
            }
        }
        print("Jump Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;

        //enable double jump
        doubleJumpEnable = true;
        testPlayer.ResetRigid();
        if (!updatePlayerPosition) testPlayer.transform.position = startPosition;
    }

    /// <summary>
    /// Same jump as JumpSimulation, but touching a wall does not stop it, so the path follows
    /// whatever the player's update does at walls until a landing after 0.1 s. It also clears
    /// doubleJumpEnable.
    /// </summary>
    public void JumpAndClimbSimulation()
    {
        UpdatePlayerDirection();
        startPosition = testPlayer.transform.position;
        startState = testPlayer.GetPlayerState();
        Physics.autoSimulation = false;
        doubleJumpEnable = false;

        movePoints.Clear();
        float simulationTime = 0f;
        int maxFrames = 1200;

        //jump in simulation
        testPlayer.ResetRigid();
        testPlayer.SetDefultSpeed();
        testPlayer.ResetColliders();
        testPlayer.NormalJump();
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;
            if (testPlayer.GetPlayerState() == PlayerState.OnGround && simulationTime > 0.1f)
            {
                break;
            }
        }
        print("Jump And Climb Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;

        testPlayer.ResetRigid();
        if (!updatePlayerPosition) testPlayer.transform.position = startPosition;
    }

    /// <summary>
    /// Starts a second jump partway along the path recorded by the previous jump. The path is
    /// trimmed at that point and the new flight is appended to it. There is no 0.1 s guard, so it
    /// stops on the first grounded frame.
    /// </summary>
    public void DoubleJump()
    {
        // Returns Vector3.zero when fewer than two points were recorded.
        Vector3 doublePosition = GetDoubleJumpPosition();
        testPlayer.transform.position = doublePosition;
        testPlayer.SetPlayerState(PlayerState.OnAir);
        // The trim must happen before the loop, which appends the new positions after the kept
        // prefix.
        UpdateMovePoints(doublePosition);
        Physics.autoSimulation = false;

        float simulationTime = 0f;
        int maxFrames = 1200;

        //double jump in simulation
        testPlayer.ResetRigid();
        testPlayer.SetDefultSpeed();
        testPlayer.ResetColliders();
        testPlayer.DoubleJump();
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;
            if (testPlayer.GetPlayerState() == PlayerState.OnGround || testPlayer.PlayerOnWall())
            {
                break; 
            }
        } 
        print("Double Jump Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;


        doubleJumpEnable = false;
        testPlayer.ResetRigid(); 
        if (!updatePlayerPosition) testPlayer.transform.position = startPosition;
    }

    /// <summary>
    /// Sets the player on the trampoline surface, launches it along the trampoline's jump
    /// direction, and returns the path once it lands. Wall contact does not end this loop.
    /// </summary>
    public List<Vector3> TrampolineSimulation(Vector3 groundPosition, Trampoline trampoline)
    {
        // Lifting by half the player's height puts the body's centre, not its middle, on the
        // ground point.
        Vector3 playerReadyPosition = groundPosition + Vector3.up * testPlayer.GetHalfPlayerHeight();
        startPosition = testPlayer.transform.position;
        UpdatePlayerDirection(trampoline.GetMoveDirection());
        testPlayer.transform.position = playerReadyPosition;
        testPlayer.SetPlayerState(PlayerState.OnAir);
        Physics.autoSimulation = false;

        movePoints.Clear();
        float simulationTime = 0f;
        int maxFrames = 1200;

        testPlayer.ResetRigid();
        testPlayer.SetDefultSpeed(); 
        // Horizontal motion is removed so that the launch comes only from TrampolineJump.
        if (trampoline.disabledXVelocity)
        {
            testPlayer.DisableMoveForce();
            testPlayer.ResetVelocity();
        }
        testPlayer.ResetColliders();
        testPlayer.TrampolineJump(trampoline.GetJumpDirection());
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;

            if (testPlayer.GetPlayerState() == PlayerState.OnGround)
            {
                break;
            }
        }
        print("Trampoline Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;


        testPlayer.ResetRigid();

        // ToList returns a copy, so later simulations clearing movePoints leave the caller's path
        // untouched.
        return movePoints.ToList();
    }

    /// <summary>
    /// Launches the player from jumpPosition with the rope's exit force as an impulse and records
    /// the path until it lands or hits a wall. Default speed is not reapplied here.
    /// </summary>
    public List<Vector3> RopeSimulation(Vector3 jumpPosition, Rope rope)
    {
        startPosition = testPlayer.transform.position;
        UpdatePlayerDirection(rope.GetExitForce());
        testPlayer.transform.position = jumpPosition;
        testPlayer.SetPlayerState(PlayerState.OnAir);
        Physics.autoSimulation = false;

        movePoints.Clear();
        float simulationTime = 0f;
        int maxFrames = 1200;

        testPlayer.ResetRigid();
        if (rope.disabledXVelocity)
        {
            testPlayer.DisableMoveForce();
        }
        testPlayer.ResetColliders();
        testPlayer.AddForce(rope.GetExitForce(), ForceMode.Impulse);
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;

            if (testPlayer.GetPlayerState() == PlayerState.OnGround || testPlayer.PlayerOnWall())
            {
                break;
            }
        }
        print("Rope Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;


        testPlayer.ResetRigid();

        return movePoints.ToList();
    }

    /// <summary>
    /// Same flow as RopeSimulation, driven by the pole's exit force.
    /// </summary>
    public List<Vector3> PoleSimulation(Vector3 jumpPosition, PolePlatform pole)
    {
        startPosition = testPlayer.transform.position;
        UpdatePlayerDirection(pole.GetExitForce());
        testPlayer.transform.position = jumpPosition;
        testPlayer.SetPlayerState(PlayerState.OnAir);
        Physics.autoSimulation = false;

        movePoints.Clear();
        float simulationTime = 0f;
        int maxFrames = 1200;

        testPlayer.ResetRigid();
        if (pole.disabledXVelocity)
        {
            testPlayer.DisableMoveForce();
        }
        testPlayer.ResetColliders();
        testPlayer.AddForce(pole.GetExitForce(), ForceMode.Impulse);
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;

            if (testPlayer.GetPlayerState() == PlayerState.OnGround || testPlayer.PlayerOnWall())
            {
                break;
            }
        }
        print("Pole Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;


        testPlayer.ResetRigid();

        return movePoints.ToList();

    }

    /// <summary>
    /// Starts the player grounded on the slider with no launch. Its speed multiplier is taken from
    /// the slide power at groundPosition. The path is recorded until the slide has worn off or a
    /// wall is reached.
    /// </summary>
    public List<Vector3> SliderSimulation(Vector3 groundPosition, SlidePlatform slider)
    {
        Vector3 playerReadyPosition = groundPosition + Vector3.up * testPlayer.GetHalfPlayerHeight();
        startPosition = testPlayer.transform.position;
        UpdatePlayerDirection(slider.GetExitDirection());
        testPlayer.transform.position = playerReadyPosition;
        testPlayer.SetPlayerState(PlayerState.OnGround);
        Physics.autoSimulation = false;

        movePoints.Clear();
        float simulationTime = 0f;
        int maxFrames = 1200;

        //sliding on slider in simulation
        testPlayer.ResetRigid();
        testPlayer.SetDefultSpeed();
        testPlayer.UpdateSpeedMultiplier(slider.GetSlidePower(groundPosition));
        testPlayer.ResetColliders();
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;

            // Landing alone does not end a slide; the multiplier must also be back to exactly 1
            // and CheckMoveSpeed must pass.
            if ((testPlayer.GetPlayerState() == PlayerState.OnGround && testPlayer.PlayerSpeedMultiplier() == 1f && testPlayer.CheckMoveSpeed()) || testPlayer.PlayerOnWall())
            {
                break; 
            }
        } 
        print("Slider Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;


        testPlayer.ResetRigid();

        return movePoints.ToList();
    }

    /// <summary>
    /// Launches the player from jumpPosition with the swing's exit force after zeroing velocity.
    /// When horizontal velocity is disabled, the swing's exit gravity is passed along.
    /// </summary>
    public List<Vector3> SwingSimulation(Vector3 jumpPosition, Swing swing)
    {
        startPosition = testPlayer.transform.position;
        UpdatePlayerDirection(swing.GetExitDirection());
        testPlayer.transform.position = jumpPosition;
        testPlayer.SetPlayerState(PlayerState.OnAir);
        Physics.autoSimulation = false;

        movePoints.Clear();
        float simulationTime = 0f;
        int maxFrames = 1200;

        //swing jump on simulation
        testPlayer.ResetRigid();
        testPlayer.ResetVelocity();
        testPlayer.ResetColliders();
        if (swing.disabledXVelocity)
        {
            testPlayer.DisableMoveForce(swing.exitGravity);
        }
        testPlayer.SwingJump(swing.GetExitForce()); 
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;

            if (testPlayer.GetPlayerState() == PlayerState.OnGround || testPlayer.PlayerOnWall())
            {
                break;
            }
        }
        print("Slider Simulation Time : " + simulationTime);
        Physics.autoSimulation = true;


        testPlayer.ResetRigid();

        return movePoints.ToList();

    }

    /// <summary>
    /// Jumps in startDirection and, on each frame of wall contact, turns the player and jumps
    /// again, tracing a climb until a landing after 0.1 s. The player is not moved back afterwards.
    /// </summary>
    public void ClimbWall()
    {
        UpdatePlayerDirection();
        startPosition = testPlayer.transform.position;
        startState = testPlayer.GetPlayerState();
        Physics.autoSimulation = false;

        movePoints.Clear();
        float simulationTime = 0f;
        int maxFrames = 1200;

        //jump in simulation
        testPlayer.ResetRigid();
        testPlayer.SetDefultSpeed();
        testPlayer.NormalJump();
        testPlayer.ResetColliders();
        for (int i = 0; i < maxFrames; i++)
        {
            movePoints.Add(testPlayer.transform.position);
            Physics.Simulate(Time.fixedDeltaTime);
            testPlayer.UpdatePlayerState();
            testPlayer.UpdatePhysics(Time.fixedDeltaTime);
            simulationTime += Time.fixedDeltaTime;
            if (testPlayer.GetPlayerState() == PlayerState.OnGround && simulationTime > 0.1f)
            {
                break;
            }
            if (testPlayer.PlayerOnWall())
            {
                // Reversing before the jump makes the new jump push away from the wall just
                // touched.
                testPlayer.ChanceDirection();
                testPlayer.NormalJump();
            }
        }
        print("Wall simulation time : " + simulationTime);
        Physics.autoSimulation = true;

        testPlayer.ResetRigid();
    }

    /// <summary>
    /// Moves the player onto the ground point reported by the collision check, unless that point is
    /// Vector3.zero, which is treated as no ground. A ground point exactly at the origin is
    /// therefore ignored.
    /// </summary>
    public void SnapGround()
    {
        Vector3 groundPosition = testPlayer.GroundPosition();
        if(groundPosition != Vector3.zero)
        {
            testPlayer.transform.position = groundPosition;
        }
    }

    /// <summary>
    /// Walks the recorded path until the distance covered reaches doubleJumpRange of its total
    /// length. For example, the points (0,0), (3,4) and (6,8) give a total of 10; a range of 0.3
    /// wants 3, which falls in the first segment, giving (0,0) + (0.6,0.8)*3 = (1.8,2.4). A range
    /// of 1 yields the last point.
    /// </summary>
    private Vector3 GetDoubleJumpPosition()
    {
        float jumpDistance = 0f;
        Vector3 doubleJumpPosition = Vector3.zero;
        for (int i = 0; i < movePoints.Count - 1; i++)
        {
            jumpDistance += Vector3.Distance(movePoints[i], movePoints[i + 1]);
        }

        float desiredDistance = jumpDistance * doubleJumpRange;
        for (int i = 0; i < movePoints.Count - 1; i++)
        {
            float distance = Vector3.Distance(movePoints[i], movePoints[i + 1]);
            // Strictly greater means a distance that uses up a segment exactly resolves to that
            // segment's end point.
            if (desiredDistance > distance)
            {
                desiredDistance -= distance;
            }
            else
            {
                Vector3 direction = (movePoints[i + 1] - movePoints[i]).normalized;
                direction *= desiredDistance;
                doubleJumpPosition = movePoints[i] + direction;
                break;
            }
        }
        return doubleJumpPosition;
    }

    /// <summary>
    /// Finds the segment whose direction best matches the direction from the given point to the
    /// segment's end. A point lying inside a segment gives a dot product of 1. Every point after
    /// that segment's start is then dropped.
    /// </summary>
    private void UpdateMovePoints(Vector3 doubleJumpPosition)
    {
        int nearIndex = -1;
        // Starting at -1 leaves nearIndex at -1 when there are fewer than two points or no product
        // exceeds -1.
        float prod = -1;
        for (int i = 0; i < movePoints.Count - 1; i++)
        {
            Vector3 jumpDirection = (movePoints[i + 1] - movePoints[i]).normalized;
            Vector3 pointDirection = (movePoints[i + 1] - doubleJumpPosition).normalized;
            float product = Vector3.Dot(jumpDirection, pointDirection);
            if (product > prod)
            {
                nearIndex = i;
                prod = product;
            }
        }
        if(nearIndex != -1)
        {
            // With 10 points and nearIndex 3, this removes 6 points from index 4, keeping indices
            // 0 to 3.
            int count = movePoints.Count - (nearIndex + 1);
            movePoints.RemoveRange(nearIndex + 1, count);
        }
        else
        {
            Debug.LogWarning("Double Jump Failed");
        }
    }

  
    /// <summary>
    /// Undoes a simulation by clearing the path, restoring the saved position and state, and
    /// disabling double jump.
    /// </summary>
    public void ResetPlayer()
    {
        movePoints.Clear(); //reset move points
        testPlayer.transform.position = startPosition;
        testPlayer.SetPlayerState(startState);
        doubleJumpEnable = false;
    }

    private void UpdatePlayerDirection()
    {
        Vector3 startDirection = this.startDirection == Direction.right ? Vector3.right : Vector3.left;
        testPlayer.SetDirection(startDirection);
    }

    private void UpdatePlayerDirection(Vector3 moveDirection)
    {
        // Only the sign of x is used, so a zero x faces right.
        moveDirection = moveDirection.x >= 0 ? Vector3.right : Vector3.left;
        testPlayer.SetDirection(moveDirection);
    }

    private void OnDrawGizmos()
    {
    }
}
