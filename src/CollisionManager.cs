/*
 * Routes the player's trigger and collision contacts to the matching movement components and
 * Controller calls. Each callback checks the other object for one component type after another and
 * returns on the first that applies, so the order of checks decides which feature wins when an
 * object carries several. OnTriggerEnter handles one-shot events such as lap finish, coins,
 * trampolines, and entering poles, ropes and air boots. OnTriggerStay starts ziplines, ladders and
 * swings while overlapping, and the collision callbacks adjust speed on flip platforms and steer
 * on ramps. Except for the RootMotion check, every callback does nothing while the game is not
 * playing.
 */
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
    private Controller control;
    private ZiplineControl ziplineControl;
    private PoleControl poleControl;
    private LadderControl ladderControl;
    private RopeControl ropeControl;
    private SwingControl swingControl;
    private AirBootsControl airBootsControl;

    /// <summary>
    /// These fields only hold the latest lookup from a callback and are overwritten on each
    /// contact.
    /// </summary>
    private LevelFinish levelFinish;
    private Teleport teleporter;
    private DirectionCheck directionCheck;
    private ForceArea forceArea;
    private BreakForce breakForce;
    private PolePlatform poleObject;
    private Rope rope;
    private RopeExit ropeExit;
    private LadderExit ladderExit;
    private Coin coin;
    private Trampoline trampoline;
    private Zipline zipline;
    private LadderPlatform ladder;
    private Swing swing;
    private FlipPlatform flipPlatform;
    private SpeedArea speedArea;
    private AirBootsPlatform airBootsPlatform;
    private void Awake()
    {
        // All movement components are expected on this same GameObject.
        control = GetComponent<Controller>();
        ziplineControl = GetComponent<ZiplineControl>();
        poleControl = GetComponent<PoleControl>();
        ladderControl = GetComponent<LadderControl>();
        ropeControl = GetComponent<RopeControl>();
        swingControl = GetComponent<SwingControl>();
        airBootsControl = GetComponent<AirBootsControl>();
    }
    private void OnTriggerEnter(Collider other)
    {
        // Checked before the playing test, so root motion contacts are handled even outside
        // gameplay.
        if (other.gameObject.tag == "RootMotion")
        {
            control.GetCurrentAnim().GetComponent<RootMotionManager>().MotionCollision();
        }

        if (!control.isGamePlaying)
        {
            return;
        }
        levelFinish = other.GetComponent<LevelFinish>();
        if (levelFinish)
        {
            // The lap counts only when the player moves along the finish direction; crossing it
            // backwards falls through to the other checks.
            if (Vector3.Dot(control.GetMoveDirection().normalized, levelFinish.GetFinishDirection()) > 0f)
            {
                control.OnLapFinished(levelFinish);               
                return;
            }
        }
        
        coin = other.gameObject.GetComponent<Coin>();
        // AI players do not collect coins, so the coin stays and the checks continue.
        if (coin && !control.isAIPlayer)
        {
            control.UpdateCointCount();
            coin.PoolCoin();
            return;
        }
        directionCheck = other.GetComponent<DirectionCheck>();
        // Direction markers are ignored on a zipline and when the direction already matches.
        if (directionCheck && control.GetMoveDirection() != directionCheck.MoveDirection && control.GetState() != PlayerState.OnZipline)
        {
            control.SetMoveDirection(directionCheck.MoveDirection);
            return;
        }
        trampoline = other.gameObject.GetComponent<Trampoline>();
        if (trampoline && control.IsJumped())
        {
            // This variant clears velocity and the move force first, so the jump starts from rest
            // in the trampoline's direction.
            if (trampoline.disabledXVelocity)
            {
                control.SetMoveDirection(trampoline.GetMoveDirection());
                control.UpdateState(PlayerState.OnAir);
                control.ResetVelocity();
                control.DisableMoveForce();
            }
            control.TrampolineJump(trampoline.GetJumpDirection());
            return;
        }
        forceArea = other.gameObject.GetComponent<ForceArea>();
        if (forceArea)
        {             
            // Applied on entry here, and again on every step in OnTriggerStay while the player is
            // inside.
            forceArea.ApplyAreaForce(control);           
            return;
        }
        breakForce = other.gameObject.GetComponent<BreakForce>();
        if (breakForce)
        {
            control.AddForce(breakForce.GetBreakDirection(), ForceMode.VelocityChange);
            return;
        }
        poleObject = other.gameObject.GetComponent<PolePlatform>();
        if (poleObject && control.GetState() != PlayerState.OnPole)
        {            
            poleControl.StartPole(poleObject);
            return;
        }
        rope = other.gameObject.GetComponent<Rope>();
        if (rope && control.GetState() != PlayerState.OnRope)
        {       
            // The rope segment nearest the player is chosen.
            ropeControl.StartRope(rope.GetClosestRope(control));
            return;
        }
        ropeExit = other.gameObject.GetComponent<RopeExit>();
        if (ropeExit && control.GetState() == PlayerState.OnRope)
        {
            ropeControl.ExitRope();            
            return;
        }
        ladderExit = other.gameObject.GetComponent<LadderExit>();
        if (ladderExit && control.GetState() == PlayerState.OnLadder)
        {
            ladderControl.ExitLadder();
            return;
        }
        
        teleporter = other.GetComponent<Teleport>();
        if (teleporter)
        {
            teleporter.TeleportPlayer(control);
            return;
        }
        speedArea = other.GetComponent<SpeedArea>();
        if (speedArea)
        {
            control.UpdateSpeedMultiplier(speedArea.GetSpeedMultiplier());
            return;
        }
        airBootsPlatform = other.GetComponent<AirBootsPlatform>();
        if (airBootsPlatform && control.GetState() != PlayerState.OnAirBoots)
        {
            airBootsControl.StartAirBoots(airBootsPlatform);
            return;
        }                
    }

    private void OnTriggerStay(Collider other)
    {
        if (!control.isGamePlaying)
        {
            return;
        }
        zipline = other.gameObject.GetComponent<Zipline>();
        // Starting these here means a player who is already inside is still picked up once the
        // state check first passes.
        if (zipline && control.GetState() != PlayerState.OnZipline)
        {            
            ziplineControl.StartZipline(zipline);
            return;
        }
        ladder = other.gameObject.GetComponent<LadderPlatform>();
        if (ladder && control.GetState() != PlayerState.OnLadder)
        {
            ladderControl.StartLadder(ladder);
            return;
        }
        swing = other.gameObject.GetComponent<Swing>();
        if (swing && control.GetState() != PlayerState.OnSwing)
        {
            // The swing itself is started before the player is attached to it.
            swing.StartSwing();
            swingControl.StartSwing(swing);
            return;
        }
        forceArea = other.gameObject.GetComponent<ForceArea>();
        if (forceArea)
        {
            forceArea.ApplyAreaForce(control);
            return;
        }
        ropeExit = other.gameObject.GetComponent<RopeExit>();
        if (ropeExit && control.GetState() == PlayerState.OnRope)
        {
            ropeControl.ExitRope();
            return;
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (control.IsPlayerAlive() && control.isGamePlaying)
        {
            flipPlatform = collision.gameObject.GetComponent<FlipPlatform>();
            if (flipPlatform)
            {
                // Entry applies the platform multiplier and exit applies its reciprocal, so a
                // multiplier of 2 sends 2 on entry and 0.5 on exit.
                control.UpdateSpeedMultiplier(flipPlatform.GetSpeedMultipler());
                return;
            }
            Ramp ramp = collision.gameObject.GetComponent<Ramp>();

            if (ramp)
            {
                // The direction is set only when the player is not already on a ramp, but any ramp
                // contact ends the checks.
                if (control.GetState() != PlayerState.OnRamp)
                {
                    print("ramp OnCollisionEnter");
                    control.SetMoveDirection(ramp.GetRampDirection());
                }
                return;
            }
        }       
    } 

    private void OnCollisionExit(Collision collision)
    {
        // Unlike entry, exit does not require the player to be alive.
        if (control.isGamePlaying)
        {
            flipPlatform = collision.gameObject.GetComponent<FlipPlatform>();
            if (flipPlatform)
            {
                control.UpdateSpeedMultiplier(1f / flipPlatform.GetSpeedMultipler());
                return;
            }
        }       
    }
}
