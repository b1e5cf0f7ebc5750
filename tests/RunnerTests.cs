/*
 * Drives the runner controller through a headless host in xunit facts. Each fact starts from
 * Runner, which resets the host, builds the scene, adds a flat ground box and places the player on
 * it. Facts then either step frames with Host.Frame, Host.Run and TapFrame, or move the player by
 * hand and call CollisionCheck.UpdatePlayerState directly. They assert on state, velocity, camera
 * placement, previews and the shown character. Box adds plain or trigger colliders on this ground,
 * and Near and RunUntil give tolerant comparisons and bounded waits.
 */
using System;
using System.Linq;
using GameUI;
using UnityEngine;
using Xunit;

public class RunnerTests
{
    // The built scene plus a stretch of flat ground (top y 0) far from the level, the player on it.
    static Controller Runner()
    {
        Host.Reset();
        Scene.Build();
        // A unit cube scaled 100×1×10 and centred at y -0.5 has its top at y 0 and its ends at x
        // 4950 and 5050, so later facts can move the player to x 4970 and still be over this
        // ground.
        Box(new Vector3(5000f, -0.5f, 0f), new Vector3(100f, 1f, 10f));
        Scene.Player.ResetRunner(new Vector3(5000f, 1f, 0f));
        return Scene.Player;
    }

    /// <summary>
    /// Size is applied as local scale on a unit-cube collider, so it is the box's full extent, and
    /// trigger makes the box an overlap zone instead of a solid.
    /// </summary>
    static GameObject Box(Vector3 position, Vector3 size, bool trigger = false)
    {
        var box = new GameObject("TestBox");
        box.transform.position = position;
        box.transform.localScale = size;
        box.AddComponent<BoxCollider>().isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The band is inclusive: Near(9.5f, v) passes for any v from 9.4 to 9.6.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.1f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    static void RunUntil(Func<bool> done)
    {
        // The wait is capped at 500 frames so a state that never comes fails the assert below
        // instead of hanging, and done is checked before each frame, so no frame runs once it
        // already holds.
        for (int i = 0; i < 500 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    static void TapFrame()
    {
        // One frame follows the tap so the controller can act on it before the caller reads the
        // rigidbody.
        Host.Tap();
        Host.Frame();
    }

    [Fact]
    public void RunsByItselfAndJumpsOnceMoreInTheAirOnlyAfterAGroundJump()
    {
        var p = Runner();
        var rb = p.GetRigidbody();
        // A 1-wide, 20-high wall at x 5012 stands in the runner's path, so after a ground jump it
        // reaches the wall, climbs and then slides down it.
        Box(new Vector3(5012f, 10f, 0f), new Vector3(1f, 20f, 10f));
        p.StartRace();
        Host.Run(1f);
        // At multiplier 1 the expected run speed is 9.5 along x, and a ground jump sets vertical
        // speed to 14.
        Near(9.5f, rb.velocity.x);
        TapFrame();
        Near(14f, rb.velocity.y);
        RunUntil(() => p.GetState() == PlayerState.ClimbingDown);
        // A tap while sliding down the wall sends the runner back the other way; a later air tap
        // must not add lift, because no ground jump came first.
        TapFrame();
        Assert.Equal(Vector3.left, p.GetMoveDirection());
        Host.Run(0.3f);
        Assert.Equal(PlayerState.OnAir, p.GetState());
        float vy = rb.velocity.y;
        TapFrame();
        Assert.True(rb.velocity.y < vy);

        RunUntil(() => p.GetState() == PlayerState.OnGround);
        Near(-9.5f, rb.velocity.x);
        // The runner jumps from the ground, then taps again 0.3 s later for an air jump that sets
        // vertical speed to 12, below the ground jump's 14.
        TapFrame();
        Host.Run(0.3f);
        TapFrame();
        Near(12f, rb.velocity.y);
        Host.Run(0.1f);
        vy = rb.velocity.y;
        TapFrame();
        // A third tap adds no lift, so only one air jump follows each ground jump.
        Assert.True(rb.velocity.y < vy);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UpdatePlayerStateReadsGroundAndWalls()
    {
        var p = Runner();
        var check = p.GetComponent<CollisionCheck>();
        var rb = p.GetRigidbody();
        // Centred at x 5001.05 with width 1, the wall's near face is at x 5000.55, just beside the
        // player at x 5000.
        var wall = Box(new Vector3(5001.05f, 5f, 0f), new Vector3(1f, 10f, 10f));
        p.SetLastPlatform(wall.AddComponent<PlatformBase>());
        p.SetSpeedMultiplier(2f);
        // Standing with zero velocity, the player reads as grounded despite the wall, and that
        // read clears the last platform and sets the multiplier from 2 back to 1.
        check.UpdatePlayerState();
        Assert.Equal(PlayerState.OnGround, p.GetState());
        Assert.Null(p.GetLastPlatform());
        Assert.Equal(1f, p.GetSpeedMultiplier());

        // Beside the wall, upward velocity reads as climbing up, and 3 units off the ground with
        // downward velocity it reads as climbing down.
        rb.velocity = Vector3.up;
        check.UpdatePlayerState();
        Assert.Equal(PlayerState.ClimbingUp, p.GetState());
        p.transform.position += Vector3.up * 3f;
        rb.velocity = Vector3.down;
        check.UpdatePlayerState();
        Assert.Equal(PlayerState.ClimbingDown, p.GetState());
        p.transform.position += Vector3.down * 3f;
        // A zero area force keeps the direction right; after a ClimbingDown state and
        // ResetAreaForce, the next read turns the runner left.
        p.SetAreaForce(Vector3.zero, false);
        check.UpdatePlayerState();
        Assert.Equal(Vector3.right, p.GetMoveDirection());
        p.UpdateState(PlayerState.ClimbingDown);
        p.ResetAreaForce();
        check.UpdatePlayerState();
        Assert.Equal(Vector3.left, p.GetMoveDirection());
        // GroundPosition gives the start point (5000, 1, 0) here.
        Assert.Equal(new Vector3(5000f, 1f, 0f), check.GroundPosition());

        // The check uses the size of x speed: 9.88 (4% over 9.5) passes and 10.07 (6% over) fails,
        // so the limit lies between those.
        rb.velocity = new Vector3(-9.5f * 1.04f, 0f, 0f);
        Assert.True(check.CheckMoveSpeed());
        rb.velocity = new Vector3(9.5f * 1.06f, 0f, 0f);
        Assert.False(check.CheckMoveSpeed());
    }

    [Fact]
    public void SlidePlatformsKeepTheMultiplierAndAreNoWalls()
    {
        var p = Runner();
        var check = p.GetComponent<CollisionCheck>();
        var rb = p.GetRigidbody();
        // The slide spans x 4980 to 5020 with its top at y 0.1, so the player is raised to y 1.1
        // to stand on it.
        Box(new Vector3(5000f, -0.4f, 0f), new Vector3(40f, 1f, 10f)).AddComponent<SlidePlatform>();
        p.transform.position = new Vector3(5000f, 1.1f, 0f);
        p.SetSpeedMultiplier(2f);
        p.StartRace();
        Host.Run(0.5f);
        Assert.Equal(PlayerState.OnGround, p.GetState());
        // Multiplier 2 doubles 9.5 to about 19.
        Near(19f, rb.velocity.x, 0.5f);

        // With the race stopped, the reads below depend only on positions set by hand.
        p.isGamePlaying = false;
        p.transform.position = new Vector3(5000f, 4f, 0f);
        rb.velocity = Vector3.down;
        check.UpdatePlayerState();
        // Four units above the slide the runner is airborne yet keeps multiplier 2; at x 4970,
        // outside the slide's x range, it drops to 1.
        Assert.Equal(PlayerState.OnAir, p.GetState());
        Assert.Equal(2f, p.GetSpeedMultiplier());
        p.transform.position = new Vector3(4970f, 4f, 0f);
        check.UpdatePlayerState();
        Assert.Equal(1f, p.GetSpeedMultiplier());

        // A slide box right beside the player must not be read as a wall, so the state stays
        // OnAir.
        Box(new Vector3(4971f, 5f, 0f), new Vector3(1f, 4f, 10f)).AddComponent<SlidePlatform>();
        check.UpdatePlayerState();
        Assert.Equal(PlayerState.OnAir, p.GetState());
    }

    [Fact]
    public void BreakForceIsAddedOncePerContactEachLap()
    {
        var p = Runner();
        GameManager.Instance.Play(GameManager.GameMode.FixedLap, true);
        p.isGamePlaying = false;
        p.transform.position = new Vector3(5000f, 1f, 0f);
        var check = p.GetComponent<CollisionCheck>();
        var rb = p.GetRigidbody();
        // A trigger without BreakForce is read first, before the BreakForce trigger exists.
        Box(p.transform.position, Vector3.one, true);
        check.UpdatePlayerState();
        var force = Box(p.transform.position, Vector3.one, true).AddComponent<BreakForce>();
        force.breakPower = 10f;
        force.breakDirection = Vector3.left;
        // Two reads during one contact add the push once: power 10 to the left gives x -10, not
        // -20. After OnLapFinished, the same contact adds it again, reaching -20.
        check.UpdatePlayerState();
        check.UpdatePlayerState();
        Near(-10f, rb.velocity.x, 0.01f);
        p.OnLapFinished(null);
        check.UpdatePlayerState();
        Near(-20f, rb.velocity.x, 0.01f);
    }

    [Fact]
    public void PreviewsRecordTheRunnersOwnPath()
    {
        var p = Runner();
        var start = p.transform.position;
        // A preview's first point is the start, and afterwards the runner must be back where it
        // began.
        var jump = Scene.PreviewPath("jump");
        Assert.Equal(start, jump[0]);
        Assert.True(jump.Max(q => q.y) > 3f);
        Near(1f, jump.Last().y, 0.5f);
        Assert.True(jump.Last().x > start.x + 5f);
        Assert.Equal(start, p.transform.position);

        var twice = Scene.PreviewPath("doublejump");
        // The double jump matches the jump for its first 10 samples, then peaks over 1 unit
        // higher.
        Assert.Equal(jump.Take(10), twice.Take(10));
        Assert.True(twice.Max(q => q.y) > jump.Max(q => q.y) + 1f);

        // A wall at x 5005 has its near face at 5004.5, so the climb preview ends near x 5004 with
        // the runner grounded, and the wall preview ends behind the start.
        Box(new Vector3(5005f, 5f, 0f), new Vector3(1f, 10f, 10f));
        var climb = Scene.PreviewPath("climb");
        Assert.Equal(PlayerState.OnGround, p.GetState());
        Near(5004f, climb.Last().x);
        Assert.True(Scene.PreviewPath("wall").Last().x < start.x);

        // Raised 5 units, the player gets a single point, the start, from both snap and reset.
        p.transform.position = start + Vector3.up * 5f;
        Assert.Equal(start, Scene.PreviewPath("snap").Single());
        Assert.Equal(start, Scene.PreviewPath("reset").Single());
        Assert.StartsWith("reset: 1 points", Scene.Preview("reset"));
        // With the main level inactive, Preview returns text starting with kinds: instead of a
        // path.
        Scene.MainLevel.gameObject.SetActive(false);
        Assert.StartsWith("kinds:", Scene.Preview("rope"));
    }

    [Fact]
    public void PlatformPreviewsLeaveThePlatformAndLand()
    {
        var p = Runner();
        var check = p.GetComponent<CollisionCheck>();
        // Each platform kind must give more than 10 points, end grounded or on a wall, and move
        // over 2 units right; the kind doubles as the assert message.
        foreach (var kind in new[] { "trampoline", "rope", "pole", "slider", "swing" })
        {
            var path = Scene.PreviewPath(kind);
            Assert.True(path.Count > 10, kind);
            Assert.True(check.GetPlayerState() == PlayerState.OnGround || check.PlayerOnWall(), kind);
            Assert.True(path.Last().x > path[0].x + 2f, kind);
        }
        Assert.True(Scene.PreviewPath("trampoline").Max(q => q.y) > 5f);
    }

    [Fact]
    public void CameraPlacesFollowsSnapsAndShowsTheFinish()
    {
        var p = Runner();
        var cam = Scene.CameraFollower;
        var t = cam.transform;
        Host.Frame();
        cam.SetCamera();
        // The camera sits behind the player at offset (3, 3, -14).
        var behind = p.transform.position + new Vector3(3f, 3f, -14f);
        Assert.Equal(behind, t.position);
        cam.AnimateCamera();
        Assert.True(cam.followPlayer);

        // Each tuple is multiplier, step right and expected SmoothDamp time: multiplier 100 or a
        // 50-unit step give 0.1, while a slow 5-unit step gives 0.3.
        foreach (var (multiplier, move, smooth) in new[] { (100f, 5f, 0.1f), (0.1f, 5f, 0.3f), (0.1f, 50f, 0.1f) })
        {
            p.SetSpeedMultiplier(multiplier);
            p.transform.position += Vector3.right * move;
            var from = t.position;
            // The private velocity is read before the frame so the same SmoothDamp call can be
            // replayed to give the exact expected position.
            var velocity = (Vector3)typeof(CameraFollower).GetField("velocity", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(cam);
            Host.Frame();
            Assert.Equal(Vector3.SmoothDamp(from, p.transform.position + new Vector3(3f, 3f, -14f), ref velocity, smooth), t.position);
        }

        // Offset z becomes -20, and with CameraTween on, the camera starts 30 units further back,
        // holds there through 0.9 s, and by 1.8 s follows again near the offset.
        cam.ChangeZDistance(20f);
        FirebaseController.CameraTween = true;
        cam.SetCamera();
        behind = p.transform.position + new Vector3(3f, 3f, -20f);
        Assert.Equal(behind - new Vector3(0f, 0f, 30f), t.position);
        cam.AnimateCamera();
        Host.Run(0.9f);
        Assert.Equal(behind - new Vector3(0f, 0f, 30f), t.position);
        Assert.False(cam.followPlayer);
        Host.Run(0.9f);
        FirebaseController.CameraTween = false;
        Assert.True(cam.followPlayer);
        Near(behind.z, t.position.z);

        cam.WinCam(p);
        Host.Run(3f);
        Assert.False(cam.followPlayer);
        // WinCam stops following and settles at (1, 3, -12) from the player; the last argument is
        // decimal precision.
        Assert.Equal(0f, Vector3.Distance(p.transform.position + new Vector3(1f, 3f, -12f), t.position), 1);
    }

    [Fact]
    public void RunnerShowsItsCharacterAnimationAndMarks()
    {
        var p = Runner();
        // Exactly one CharacterBase sits under the runner, and it shows the character and shirt
        // texture in use.
        var shown = p.GetComponentsInChildren<CharacterBase>().Single();
        Assert.Equal(StoreManager.Instance.CharacterInUse(), shown.id);
        Assert.Same(StoreManager.Instance.TshirtInUse(), shown.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture);
        var anim = p.GetCurrentAnim();
        Assert.Same(shown.GetAnim(), anim);
        // On the ground, OnGround is set and StepFx is shown; after the jump frames, isJumped is
        // set and StepFx is hidden.
        Assert.True(anim.GetBool("OnGround"));
        Assert.True(shown.transform.Find("StepFx").gameObject.activeSelf);

        p.StartRace();
        TapFrame();
        Host.Frame();
        Assert.True(anim.GetBool("isJumped"));
        Assert.False(anim.GetBool("OnGround"));
        Assert.False(shown.transform.Find("StepFx").gameObject.activeSelf);
        p.UpdateState(PlayerState.ClimbingDown);
        Assert.True(shown.transform.Find("SlideFx").gameObject.activeSelf);
        // FinishRace(1) stops play, shows the crown and writes rank 1.
        p.FinishRace(1);
        Assert.False(p.isGamePlaying);
        Assert.True(shown.transform.Find("Crown").gameObject.activeSelf);
        Assert.Equal("1", shown.GetComponentInChildren<TMPro.TextMeshPro>().text);
        Assert.EndsWith("; character 0 Shirt0 anim isJumped OnWall Dance0 fx SlideFx marks rank 1 crown", Program.Runner());

        // AI runners wear Scene.AiMaterials by index, and Eliminate marks them dead and shows the
        // skull.
        var ai = Scene.Ais[0];
        ai.ResetRunner(new Vector3(5010f, 1f, 0f));
        var aiShown = ai.GetComponentsInChildren<CharacterBase>().Single();
        Assert.Same(Scene.AiMaterials[0], aiShown.GetComponentInChildren<SkinnedMeshRenderer>().material);
        ai.Eliminate();
        Assert.False(ai.IsPlayerAlive());
        Assert.True(aiShown.transform.Find("Skull").gameObject.activeSelf);
    }
}
