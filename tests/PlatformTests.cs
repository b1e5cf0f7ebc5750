/*
 * Checks the track's platforms one at a time by placing the player at a chosen x in a running race
 * and stepping frames, then ends with a full lap through every ride. Race resets the Host, builds
 * the scene, starts a fixed-lap race and waits until the player runs before placing it. RunWhile
 * steps frames until its condition clears or its time runs out, and the assertions after it decide
 * the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    // The built scene and a started classic race (alone: a world-record run); the player is put at x.
    static Controller Race(float x, bool withAi = false)
    {
        Host.Reset();
        Scene.Build();
        Host.Frame();
        GameManager.Instance.Play(GameManager.GameMode.FixedLap, !withAi);
        // The wait is capped at 10 s of game time, so a race that never starts does not loop
        // forever.
        RunWhile(() => !Scene.Player.isGamePlaying, 10f);
        Scene.Player.transform.position = new Vector3(x, 1f, 0f);
        return Scene.Player;
    }

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    static void RunWhile(System.Func<bool> condition, float seconds = 5f)
    {
        // Reaching the time limit is not a failure by itself; the caller's assertions decide.
        for (var end = Time.time + seconds; condition() && Time.time < end;) Host.Frame();
    }

    static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, got {actual}");

    [Fact]
    public void FinishLineCountsOnlyAlongItsDirection()
    {
        var player = Race(-3f);
        var ranks = new List<int>();
        // Every finish reports its rank here, and a single entry of 1 shows the leftward pass was
        // not counted.
        GameManager.GameFinishedEvent += (mode, rank) => ranks.Add(rank);
        Scene.MainLevel.lapCount = 1;
        player.SetMoveDirection(Vector3.left);
        Host.Run(0.8f);
        // Running left from -3 past -6 crosses the finish line backwards without ending the race.
        Assert.True(player.transform.position.x < -6f && player.isGamePlaying);
        player.SetMoveDirection(Vector3.right);
        Host.Run(1f);
        Assert.False(player.isGamePlaying);
        Assert.Equal(new[] { 1 }, ranks);
    }

    [Fact]
    public void OnlyThePlayerCollectsCoins()
    {
        var player = Race(2f, true);
        int coins = Object.FindObjectsOfType<Coin>().Length;
        // With the player stopped at x 2, the AIs run past every coin to x 31 and none is taken.
        player.isGamePlaying = false;
        RunWhile(() => Scene.Ais.Any(ai => ai.transform.position.x < 31f));
        Assert.True(coins > 5 && coins == Object.FindObjectsOfType<Coin>().Length);
        player.isGamePlaying = true;
        RunWhile(() => Object.FindObjectsOfType<Coin>().Length > 0);
        Assert.Empty(Object.FindObjectsOfType<Coin>());
        Assert.Equal(coins, CoinManager.instance.collectedCoinCountInOneLevel);
        Assert.Equal(coins, GameManager.Instance.GoldCount);
        // At least one pickup effect is still playing after the last coin.
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), effect => effect.IsAlive());
    }

    [Fact]
    public void DirectionCheckTurnsTheRunnerButNotOnAZipline()
    {
        var player = Race(121f);
        player.SetMoveDirection(Vector3.left);
        Host.Run(0.5f);
        // Off a zipline, a runner heading left is turned back right within 0.5 s; on one, its
        // direction is kept.
        Assert.Equal(Vector3.right, player.GetMoveDirection());
        player.transform.position = new Vector3(120f, 1f, 0f);
        player.SetMoveDirection(Vector3.left);
        player.UpdateState(PlayerState.OnZipline);
        Host.Run(0.3f);
        Assert.Equal(Vector3.left, player.GetMoveDirection());
    }

    [Fact]
    public void TrampolineLaunchesOnlyAJumpedRunner()
    {
        var player = Race(107f);
        RunWhile(() => player.transform.position.x < 115f);
        // Running over the trampoline without a jump keeps the runner below y 1.1.
        Assert.True(player.transform.position.y < 1.1f);
        player.transform.position = new Vector3(111f, 1.6f, 0f);
        player.SimulateJump();
        player.GetRigidbody().velocity = new Vector3(3f, -5f, 0f);
        Host.Frame();
        // With velocity (3, -5) after SimulateJump, the next frame gives exactly (6, 22), and the
        // x speed is still 6 after 0.2 s.
        Assert.Equal(new Vector3(6f, 22f, 0f), player.GetRigidbody().velocity);
        Host.Run(0.2f);
        Assert.Equal(6f, player.GetRigidbody().velocity.x);
    }

    [Fact]
    public void AreasPushSpeedUpAndTeleport()
    {
        var player = Race(86f);
        float top = 0f;
        // Between x 86 and 96 an area lifts the runner above y 3 and flags an area force; near
        // 78.5 another gives an upward speed over 6, near 40.5 the multiplier becomes 1.5, and at
        // 288 the runner is sent back below x -10.
        for (; player.transform.position.x < 96f; Host.Frame()) top = Mathf.Max(top, player.transform.position.y);
        Assert.True(top > 3f && player.IsAreaForceApplyed());

        player.transform.position = new Vector3(78.5f, 1f, 0f);
        Host.Run(0.1f);
        Assert.True(player.GetRigidbody().velocity.y > 6f);

        player.transform.position = new Vector3(40.5f, 1f, 0f);
        Host.Run(0.3f);
        Assert.Equal(1.5f, player.GetSpeedMultiplier());

        player.transform.position = new Vector3(288f, 1f, 0f);
        Host.Run(0.3f);
        Assert.True(player.transform.position.x < -10f);
    }

    [Fact]
    public void FlipPlatformMultipliesOnContactAndDividesOnLeaving()
    {
        var player = Race(64f);
        Host.Frame();
        // Touching the platform makes the multiplier 1.5; lifting the runner off it leaves 1/1.5.
        Assert.Equal(1.5f, player.GetSpeedMultiplier(), 4);
        player.transform.position = new Vector3(64f, 3f, 0f);
        Host.Frame();
        Assert.Equal(1f / 1.5f, player.GetSpeedMultiplier(), 4);
    }

    [Fact]
    public void RampSetsItsDirectionOnce()
    {
        var player = Race(71f);
        // The ramp hands the direction set through Host.SetField to the runner on contact.
        Host.SetField(Find<Ramp>(), "rampDirection", Vector3.left);
        Host.Frame();
        Assert.Equal(Vector3.left, player.GetMoveDirection());
        // Once the runner is on the ramp, setting it to the right is not undone, so the ramp sets
        // the direction only on entry.
        player.transform.position = new Vector3(71f, 3f, 0f);
        player.SetMoveDirection(Vector3.right);
        player.UpdateState(PlayerState.OnRamp);
        Host.Run(0.3f);
        Assert.Equal(Vector3.right, player.GetMoveDirection());
    }

    [Fact]
    public void RootMotionReachesTheCharacterWithoutAGame()
    {
        Host.Reset();
        Scene.Build();
        Host.Frame();
        // No race is started, yet root motion still plays on the runner placed at x 270.
        Scene.Player.ResetRunner(new Vector3(270f, 1f, 0f));
        Host.Frame();
        Assert.Equal("RootMotion", Scene.Player.GetCurrentAnim().CurrentState);
    }

    [Fact]
    public void ZiplineRidesForItsTimeThenExitsUpAndStraight()
    {
        var player = Race(130f);
        var zipline = Find<Zipline>();
        RunWhile(() => player.GetState() != PlayerState.OnZipline);
        var grab = player.transform.position;
        // The grab happens 1.3 units from the line, and the ride lasts its length divided by 9.5
        // times 1.5: a 14.25-unit ride takes 1 s.
        Assert.Equal(1.3f, Vector3.Distance(grab, zipline.GetClosestPoint(grab)), 3);
        float start = Time.time;
        RunWhile(() => player.GetState() == PlayerState.OnZipline);
        float expected = Vector3.Distance(zipline.GetFinishPosition(), zipline.GetClosestPoint(grab)) / (9.5f * 1.5f);
        Assert.Equal(expected, Time.time - start, 1);
        // The exit faces right, resets the multiplier to 1 and leaves an upward speed above 1.5.
        Assert.Equal(Vector3.right, player.GetMoveDirection());
        Assert.Equal(1f, player.GetSpeedMultiplier(), 4);
        Assert.True(player.GetRigidbody().velocity.y > 1.5f);
    }

    [Fact]
    public void ZiplineTapJumpsOffAndTheSameLineIsNotRegrabbed()
    {
        var player = Race(134f);
        // Placed at y 6.4 the runner is not grabbed, while from the ground it is.
        player.transform.position = new Vector3(134f, 6.4f, 0f);
        Host.Frame();
        Assert.NotEqual(PlayerState.OnZipline, player.GetState());
        player.transform.position = new Vector3(134f, 1f, 0f);
        RunWhile(() => player.GetState() != PlayerState.OnZipline);
        Host.Run(0.2f);
        // A tap after 0.2 s on the line drops the runner to OnAir with multiplier 1, and moving it
        // back near the line does not grab it again.
        Host.Tap();
        Host.Frame();
        Assert.Equal(PlayerState.OnAir, player.GetState());
        Assert.Equal(1f, player.GetSpeedMultiplier(), 4);
        player.transform.position = new Vector3(134f, 1.5f, 0f);
        Host.Run(0.1f);
        Assert.NotEqual(PlayerState.OnZipline, player.GetState());
    }

    [Fact]
    public void AirBootsHoverTurnAndLaunchOnTap()
    {
        var player = Race(254f);
        var boots = Find<AirBootsPlatform>();
        player.SetMoveDirection(Vector3.left);
        player.transform.position = new Vector3(254f, 3f, 0f);
        // Entering the boots while moving left, the runner hovers between y 5 and 7, near x 254 to
        // 256, and is turned to face right.
        Host.Run(2f);
        Assert.Equal(PlayerState.OnAirBoots, player.GetState());
        Assert.InRange(player.transform.position.y, 5f, 7f);
        Assert.InRange(player.transform.position.x, 254f, 256f);
        Near(Vector3.right, player.transform.forward);
        Host.Tap();
        Host.Frame();
        // The tap sets the velocity to exactly the boots' exit direction; placed back inside at
        // 255, the runner is not taken again.
        Assert.Equal(boots.GetExitDirection(), player.GetRigidbody().velocity);
        player.transform.position = new Vector3(255f, 3f, 0f);
        Host.Frame();
        Assert.Equal(PlayerState.OnAir, player.GetState());
    }

    // Each ride starts once, moves the runner and lets it go with the platform's exit force.
    [Theory]
    [InlineData(176f, PlayerState.OnPole)]
    [InlineData(191f, PlayerState.OnRope)]
    [InlineData(212f, PlayerState.OnLadder)]
    [InlineData(232f, PlayerState.OnSwing)]
    public void RidesExitWithThePreviewForce(float x, PlayerState ride)
    {
        var player = Race(x);
        RunWhile(() => player.GetState() != ride);
        // The platform is read as the ride starts, and the velocity at release must equal its exit
        // force.
        var platform = player.GetLastPlatform();
        var at = player.transform.position;
        Host.Run(0.2f);
        Assert.Equal(ride, player.GetState());
        // After 0.2 s the ride is still on and has moved the runner over half a unit.
        Assert.True(Vector3.Distance(at, player.transform.position) > 0.5f);
        RunWhile(() => player.GetState() == ride);
        Assert.Equal(platform.GetExitDirection(), player.GetRigidbody().velocity);
        Host.Run(0.3f);
        // Another 0.3 s later the runner has not started the same ride again.
        Assert.NotEqual(ride, player.GetState());
    }

    [Fact]
    public void RopeHoldsTheClosestRopeUntilTheRopeExit()
    {
        var player = Race(191f);
        RunWhile(() => player.GetState() != PlayerState.OnRope);
        var top = Host.Find("RopeTop1").transform.position;
        // The distance to RopeTop1 stays within 0.01 during the ride, so the runner swings on that
        // rope alone and lets go between x 197.5 and 200.
        float length = Vector3.Distance(top, player.transform.position);
        RunWhile(() => player.GetState() == PlayerState.OnRope && Mathf.Abs(Vector3.Distance(top, player.transform.position) - length) < 0.01f);
        Assert.InRange(player.transform.position.x, 197.5f, 200f);
    }

    [Theory]
    [InlineData(130f, PlayerState.OnZipline)]
    [InlineData(176f, PlayerState.OnPole)]
    [InlineData(191f, PlayerState.OnRope)]
    [InlineData(212f, PlayerState.OnLadder)]
    [InlineData(232f, PlayerState.OnSwing)]
    public void EveryRideStopsWhenTheGameEnds(float x, PlayerState ride)
    {
        var player = Race(x);
        RunWhile(() => player.GetState() != ride);
        // After FinishRace the runner keeps both its place and its ride state for 2 s.
        player.FinishRace(1);
        var at = player.transform.position;
        Host.Run(2f);
        Assert.Equal(at, player.transform.position);
        Assert.Equal(ride, player.GetState());
    }

    [Fact]
    public void RunnersThatOnlyRunFinishALapAndThePlayerReachesEveryRideByTapping()
    {
        var player = Race(2f, true);
        // One lap, with every AI and the player racing, bounded by 45 s of game time.
        Scene.MainLevel.lapCount = 1;
        var states = new HashSet<PlayerState>();
        float previous = player.transform.position.x, onBoots = 0f, high = 0f;
        while (Time.time < 45f && Scene.Ais.Concat(new[] { player }).Any(r => r.isGamePlaying))
        {
            float x = player.transform.position.x;
            // A jump onto the trampoline, one into the air boots, and the launch from them.
            if (player.GetState() != PlayerState.OnAirBoots) onBoots = Time.time;
            if ((previous < 104.5f && x >= 104.5f) || (previous < 249f && x >= 249f) || Time.time - onBoots > 1.5f)
                Host.Tap();
            // The highest point between x 112 and 125 must pass 6, which shows the trampoline
            // launch.
            if (x > 112f && x < 125f) high = Mathf.Max(high, player.transform.position.y);
            previous = x;
            Host.Frame();
            states.Add(player.GetState());
        }
        // Every runner must have finished the lap, and the player must have passed through each
        // ride state.
        Assert.All(Scene.Ais.Concat(new[] { player }), r => Assert.False(r.isGamePlaying));
        Assert.Subset(states, new HashSet<PlayerState> { PlayerState.OnZipline, PlayerState.OnPole, PlayerState.OnRope,
            PlayerState.OnLadder, PlayerState.OnSwing, PlayerState.OnAirBoots });
        Assert.True(high > 6f);
        Assert.Empty(Host.Errors);
    }
}
