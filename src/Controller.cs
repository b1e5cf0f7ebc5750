/*
 * Moves the runner's Rigidbody itself on each fixed step while the game is playing. CollisionCheck
 * first sets the state for the running and wall states, then SimulatePhysics adds the move force
 * and the runner's own gravity. Taps of the non-AI player are routed by state to a jump, a wall
 * jump, one air jump or the ride component that owns the state. Rides are entered through
 * StartRide and left through ExitRide. UpdateState keeps the animator bools and the character's
 * step and slide in line with the state, and ResetRunner, FinishRace and Eliminate all stop the
 * runner through StopRunner.
 */
using System.Collections.Generic;
using GameUI;
using UnityEngine;

/// <summary>
/// The runner: runs by itself along its move direction, jumps on a tap by state, and shows its
/// character. The "Simulate" members are the plain physics that
/// PhysicsSimulation also runs by hand.
/// </summary>
public class Controller : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 9.5f;
    /// <summary>
    /// The fraction of the gap to the target speed closed per second: at 10 with a 0.02 s step, 0.2
    /// of the gap is closed each step.
    /// </summary>
    [SerializeField] private float moveAcceleration = 10f;
    [SerializeField] private float gravity = 35f;
    [SerializeField] private float jumpForce = 14f;
    [SerializeField] private float secondJumpForce = 12f;
    [SerializeField] private float wallSlideSpeed = 3f;
    /// <summary>
    /// Awake takes the first entry, so the list must not be empty; ResetRunner later picks the
    /// entry whose id matches.
    /// </summary>
    [SerializeField] private List<CharacterBase> characters = new List<CharacterBase>();
    [SerializeField] private Material material;
    public bool isGamePlaying;
    public bool isAIPlayer;

    private Rigidbody rigid;
    private CollisionCheck collisionCheck;
    private CharacterBase character;
    /// <summary>
    /// Compared with &lt;= and &gt;, so the enum order matters: the states up to ClimbingDown are
    /// the ones CollisionCheck sets.
    /// </summary>
    private PlayerState state;
    private Vector3 moveDirection = Vector3.right;
    private float speedMultiplier = 1f;
    private float currentGravity;
    private bool moveForceDisabled;
    /// <summary>
    /// Set by the air jump. In this class only ResetRunner clears it; otherwise it stays set until
    /// other code calls SetDoubleJumpState(false).
    /// </summary>
    private bool doubleJump;
    private bool jumped;
    private bool areaForce;
    private bool wallDirectionState;
    private bool alive = true;
    private float lastJumpTime;
    private float climbTime;
    /// <summary>
    /// The ride last taken. StartRide refuses it until another ride is taken or this is reset, so a
    /// runner just let go cannot grab the same ride again.
    /// </summary>
    private PlatformBase lastPlatform;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        collisionCheck = GetComponent<CollisionCheck>();
        character = characters[0];
        currentGravity = gravity;
    }

    private void Update()
    {
        // Read in Update because GetMouseButtonDown is true only in the frame of the press, which
        // a fixed step can miss.
        if (isGamePlaying && !isAIPlayer && Input.GetMouseButtonDown(0))
        {
            Tap();
        }
    }

    private void FixedUpdate()
    {
        if (!isGamePlaying)
        {
            return;
        }
        // The rides and the ramp own the state while they last.
        if (state <= PlayerState.ClimbingDown)
        {
            // Refreshed before the physics step, so the step uses this step's state.
            collisionCheck.UpdatePlayerState();
        }
        SimulatePhysics(Time.fixedDeltaTime);
    }

    private void Tap()
    {
        // The jump cases break out to set the isJumped bool below; the ride cases return, so
        // isJumped is not set for them.
        switch (state)
        {
            case PlayerState.OnGround:
                SimulateJump();
                break;
            case PlayerState.ClimbingUp:
            case PlayerState.ClimbingDown:
                // The direction flips before the jump, so the move force then pulls the runner the
                // other way.
                ReverseMoveDirection();
                SimulateJump();
                break;
            case PlayerState.OnAir:
                // Only one air jump: another tap in the air does nothing until doubleJump is
                // cleared.
                if (doubleJump) return;
                doubleJump = true;
                SimulateSecondJump();
                break;
            case PlayerState.OnZipline: GetComponent<ZiplineControl>().JumpOnZipline(); return;
            case PlayerState.OnAirBoots: GetComponent<AirBootsControl>().JumpOnAirBoots(); return;
            case PlayerState.OnPole: GetComponent<PoleControl>().ExitPole(); return;
            case PlayerState.OnRope: GetComponent<RopeControl>().ExitRope(); return;
            case PlayerState.OnLadder: GetComponent<LadderControl>().ExitLadder(); return;
            case PlayerState.OnSwing: GetComponent<SwingControl>().ExitSwing(); return;
            default: return;
        }
        SetAnimBool("isJumped", true);
    }

    /// <summary>
    /// One step of the runner's own forces: the move force pulls the horizontal speed toward move
    /// speed times the multiplier, and its own gravity pulls down (a wall slide is capped).
    /// </summary>
    public void SimulatePhysics(float step)
    {
        if (state == PlayerState.OnZipline)
        {
            rigid.velocity = moveDirection * moveSpeed * speedMultiplier;
            return;
        }
        // The other rides move the body themselves; the ramp still gets the move force and
        // gravity.
        if (state > PlayerState.ClimbingDown && state != PlayerState.OnRamp)
        {
            return;
        }
        Vector3 v = rigid.velocity;
        if (!moveForceDisabled)
        {
            Vector3 target = moveDirection * moveSpeed * speedMultiplier;
            // Only x and z ease toward the target. For example, with target 9.5, v.x 0 and a 0.02
            // s step, the factor is 0.2 and v.x becomes 1.9. Min keeps the factor at most 1, so a
            // long step cannot overshoot.
            v += new Vector3(target.x - v.x, 0f, target.z - v.z) * Mathf.Min(1f, moveAcceleration * step);
        }
        // At 35 with a 0.02 s step, the runner loses 0.7 of vertical speed each step.
        v.y -= currentGravity * step;
        if (state == PlayerState.ClimbingDown)
        {
            // Max with -3 caps the fall at 3 per second; upward speed is left as it is.
            v.y = Mathf.Max(v.y, -wallSlideSpeed);
        }
        rigid.velocity = v;
    }

    public PlayerState GetState() => state;

    public void UpdateState(PlayerState newState)
    {
        // Landing ends the jump and restores the move force and gravity before the new state is
        // stored.
        if (newState == PlayerState.OnGround)
        {
            jumped = false;
            ResetDisabledForces();
            SetAnimBool("isJumped", false);
        }
        state = newState;
        SetAnimBool("OnGround", newState == PlayerState.OnGround);
        SetAnimBool("OnWall", newState == PlayerState.ClimbingUp || newState == PlayerState.ClimbingDown);
        character.SetStepState(newState == PlayerState.OnGround);
        character.SetSlideState(newState == PlayerState.ClimbingDown);
    }

    public Vector3 GetMoveDirection() => moveDirection;

    public void SetMoveDirection(Vector3 direction)
    {
        moveDirection = direction;
        // The body turns only left or right: GetCamDirection gives left for a negative x and right
        // otherwise, even when x is 0.
        UpdateRotation(GetCamDirection());
    }

    public void ReverseMoveDirection() => SetMoveDirection(-moveDirection);

    public Vector3 GetCamDirection() => moveDirection.x < 0f ? Vector3.left : Vector3.right;

    public float GetMoveSpeed() => moveSpeed;
    public float GetSpeedMultiplier() => speedMultiplier;
    public void SetSpeedMultiplier(float multiplier) => speedMultiplier = multiplier;
    /// <summary>
    /// This compounds: multiplying by 1.5 twice gives 2.25, so each multiply needs a matching
    /// divide to get back to 1.
    /// </summary>
    public void UpdateSpeedMultiplier(float multiplier) => speedMultiplier *= multiplier;

    /// <summary>Multiplier back to 1 and the runner already at move speed (the preview's start).</summary>
    public void SetDefaultSpeed()
    {
        speedMultiplier = 1f;
        rigid.velocity = moveDirection * moveSpeed;
    }

    public Rigidbody GetRigidbody() => rigid;
    public void ResetVelocity() => rigid.velocity = Vector3.zero;
    public void ResetXVelocity() => rigid.velocity = new Vector3(0f, rigid.velocity.y, rigid.velocity.z);
    public void SetVelocityDirection(int direction) => rigid.velocity = new Vector3(direction * moveSpeed, rigid.velocity.y, rigid.velocity.z);

    public void AddForce(Vector3 force, ForceMode mode) => AddSimulationForce(force, mode);
    public void AddSimulationForce(Vector3 force, ForceMode mode) => rigid.AddForce(force, mode);

    /// <summary>
    /// The Simulate variant changes only the flag; this one also turns off the character's step
    /// state.
    /// </summary>
    public void DisableMoveForce()
    {
        DisableMoveForceSimulate();
        character.SetStepState(false);
    }

    public void DisableMoveForceSimulate() => moveForceDisabled = true;

    public void DisableMoveForceSimulate(float gravity)
    {
        moveForceDisabled = true;
        currentGravity = gravity;
    }

    public void ResetDisabledForces()
    {
        moveForceDisabled = false;
        currentGravity = gravity;
    }

    public void SimulateJump() => Launch(Vector3.up * jumpForce);
    public void SimulateSecondJump() => Launch(Vector3.up * secondJumpForce);
    public void TrampolineSimulate(Vector3 jumpDirection) => Launch(jumpDirection);
    public void SwingJumpSimulate(Vector3 force) => Launch(force);

    public void TrampolineJump(Vector3 jumpDirection)
    {
        TrampolineSimulate(jumpDirection);
        SetAnimBool("isJumped", true);
    }

    /// <summary>The vertical speed is replaced by the impulse, so every jump is the same.</summary>
    private void Launch(Vector3 impulse)
    {
        // Zeroing y first makes the result independent of the current fall: with mass 1, a jump
        // force of 14 leaves a vertical speed of 14 whether the runner was falling or rising.
        rigid.velocity = new Vector3(rigid.velocity.x, 0f, rigid.velocity.z);
        rigid.AddForce(impulse, ForceMode.Impulse);
        jumped = true;
        lastJumpTime = Time.time;
    }

    /// <summary>
    /// The runner takes a pole, rope, ladder or swing (its state and animation bool), unless
    /// interaction is off or it is the platform just used; false when it does not.
    /// </summary>
    public bool StartRide(PlatformBase platform, PlayerState rideState)
    {
        if (!GetInteractionState() || platform == lastPlatform)
            return false;
        // Stored before the state changes, so the same ride is refused while it lasts and after
        // the exit.
        SetLastPlatform(platform);
        UpdateState(rideState);
        // The animator bool is named after the enum value, for example "OnLadder", so the
        // parameter names must match the enum names.
        SetAnimBool(rideState.ToString(), true);
        ResetVelocity();
        return true;
    }

    /// <summary>
    /// The ride lets the runner go: in the air toward the exit side, with the platform's exit
    /// force as an impulse, as PhysicsSimulation previews it.
    /// </summary>
    public void ExitRide(PlatformBase platform, PlayerState rideState)
    {
        SetAnimBool(rideState.ToString(), false);
        ResetVelocity();
        UpdateState(PlayerState.OnAir);
        // An exit direction whose x is 0 turns the runner right.
        SetMoveDirection(platform.GetExitDirection().x >= 0f ? Vector3.right : Vector3.left);
        if (platform is Swing swing)
        {
            // A swing throws the runner with its own exit force. Only if disabledXVelocity is set
            // does it switch off the move force and use exitGravity, until ResetDisabledForces.
            if (swing.disabledXVelocity)
                DisableMoveForceSimulate(swing.exitGravity);
            SwingJumpSimulate(swing.GetExitForce());
            return;
        }
        AddForce(platform.GetExitDirection(), ForceMode.Impulse);
        if (platform.disabledXVelocity)
            DisableMoveForce();
    }

    public void SetDoubleJumpState(bool state) => doubleJump = state;
    public bool IsJumped() => jumped;
    public float GetLastJumpTime() => lastJumpTime;

    /// <summary>The first wall contact after a launch gives the move force back.</summary>
    public void CheckFirstTouch()
    {
        if (state != PlayerState.ClimbingUp && state != PlayerState.ClimbingDown)
        {
            ResetDisabledForces();
        }
    }

    public void UpdateClimbTime() => climbTime = Time.time;

    public bool IsAreaForceApplyed() => areaForce;
    public bool GetWallDirectionState() => wallDirectionState;
    public void ResetAreaForce() => areaForce = false;

    public void SetAreaForce(Vector3 force, bool wallDirectionState)
    {
        areaForce = true;
        this.wallDirectionState = wallDirectionState;
        AddForce(force, ForceMode.Acceleration);
    }

    public bool GetInteractionState() => isGamePlaying;
    public PlatformBase GetLastPlatform() => lastPlatform;
    public void SetLastPlatform(PlatformBase platform) => lastPlatform = platform;
    public void ResetLastPlatform() => lastPlatform = null;

    /// <summary>The runner faces direction; the crown, skull and rank keep facing the camera.</summary>
    public void UpdateRotation(Vector3 direction)
    {
        transform.rotation = Quaternion.LookRotation(direction);
        character.SetIconsDirection(Vector3.right);
    }

    public void SetAnimBool(string name, bool value) => character.GetAnim().SetBool(name, value);
    public Animator GetCurrentAnim() => character.GetAnim();

    /// <summary>The body takes over where the animation moved the character.</summary>
    public void UpdatePlayerPosition()
    {
        // The root takes the character's world position first, and only then is the child's offset
        // zeroed, so the figure does not end up offset twice.
        transform.position = character.transform.position;
        ResetAnimOffset();
    }

    public void ResetAnimOffset() => character.transform.localPosition = Vector3.zero;

    /// <summary>CoinManager counts the gold when the coin is pooled; the runner adds nothing.</summary>
    public void UpdateCointCount()
    {
    }

    public void OnLapFinished(LevelFinish finish)
    {
        // The colliders are reset before calling GameManager, which may finish or eliminate this
        // runner during the call.
        collisionCheck.ResetColliders();
        GameManager.Instance.LapFinished(this);
    }
    public bool IsPlayerAlive() => alive;

    public void StartRace() => isGamePlaying = true;

    public void ResetRunner(Vector3 position)
    {
        // Stopping first clears isGamePlaying and ends the rides before the body is moved.
        StopRunner();
        transform.position = position;
        speedMultiplier = 1f;
        lastPlatform = null;
        alive = true;
        doubleJump = false;
        areaForce = false;
        collisionCheck.ResetColliders();
        int id = isAIPlayer ? AiSkinManager.instance.GetCharacterId() : StoreManager.Instance.CharacterInUse();
        if (!isAIPlayer)
        {
            material.mainTexture = StoreManager.Instance.TshirtInUse();
        }
        // Each character is enabled or disabled by its id; if no id matches, character keeps its
        // previous value.
        foreach (CharacterBase c in characters)
        {
            if (c.id == id)
            {
                character = c;
                c.SetActiveCharacter(material);
            }
            else
            {
                c.SetDisableCharacter();
            }
        }
        character.SetRankState(false);
        character.SetCrownState(false);
        character.SetSkullState(false);
        // Set after the character is chosen, because UpdateRotation turns that character's icons.
        SetMoveDirection(Vector3.right);
        // OnGround clears jumped and the disabled forces, and sets the new character's animator
        // bools.
        UpdateState(PlayerState.OnGround);
    }

    public void FinishRace(int rank)
    {
        StopRunner();
        character.UpdateRank(rank);
        character.SetRankState(true);
        character.SetCrownState(rank == 1);
        if (!isAIPlayer)
        {
            // Plays a state named "Dance" plus the store's id, for example "Dance2".
            character.GetAnim().Play("Dance" + StoreManager.Instance.AnimationInUse());
        }
    }

    public void Eliminate()
    {
        StopRunner();
        alive = false;
        character.SetSkullState(true);
    }

    private void StopRunner()
    {
        isGamePlaying = false;
        // Each ride component on the object stops its own work; LadderControl, for example, stops
        // its climb coroutine.
        foreach (IStopControl ride in GetComponents<IStopControl>())
        {
            ride.StopControl();
        }
        ResetVelocity();
        ResetDisabledForces();
    }
}
