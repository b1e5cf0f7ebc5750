/*
 * Builds two levels out of box objects: Ground lays solid strips, Box<T> adds a trigger carrying
 * one component, and both go through Point and Part, so every object is a child of its level
 * placed at a world position. The main level sits at x 0 with four start points and every platform
 * kind. The bonus level, at x -1000, has one start point, ground, coins and a teleport, and is
 * left inactive. BuildCoins then makes the coin prefab.
 */
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;

public static partial class Scene
{
    public static Level MainLevel;
    public static Level BonusLevel;
    public static Coin CoinPrefab;

    // The race runs right on ground whose top is y 0; a teleport at the end brings the runners back
    // before the finish line, so running alone makes laps. Every platform is on the way; the air
    // boots, trampoline and wall only answer a jump, the others a runner that only runs.
    static void BuildLevel()
    {
        MainLevel = MakeLevel("MainLevel", 0f, 4);
        var t = MainLevel.transform;
        // The ground strips join without gaps from x -25 to 300; the slide platform is 20 wide and
        // centered at 50, so by GetSlidePower a runner entering at x 40 gets maxPower and one at x
        // 60 gets 1.
        Ground("SlidePlatform", t, 40f, 60f).AddComponent<SlidePlatform>().exitDirection = Vector3.right;
        Ground("FlipPlatform", t, 60f, 68f).AddComponent<FlipPlatform>();
        Ground("Ramp", t, 68f, 74f).AddComponent<Ramp>();
        Ground("Ground2", t, 74f, 300f);
        Ground("Ground1", t, -25f, 40f);
        CoinPath(t, 12f, 30f);
        Box<SpeedArea>("SpeedArea", t, new Vector3(42f, 2f), new Vector3(1f, 4f));
        var breakForce = Box<BreakForce>("BreakForce", t, new Vector3(80f, 2f), new Vector3(1f, 4f));
        breakForce.breakDirection = Vector3.up;
        breakForce.breakPower = 8f;
        Box<ForceArea>("ForceArea", t, new Vector3(90f, 3f), new Vector3(4f, 6f));
        // Its top is at y 0.5; the positive x of the exit direction gives Trampoline a right move
        // direction.
        var trampoline = Box<Trampoline>("Trampoline", t, new Vector3(112f, 0.25f), new Vector3(4f, 0.5f));
        trampoline.exitDirection = new Vector3(6f, 22f);
        trampoline.disabledXVelocity = true;
        // Solid, unlike the Box<T> triggers, spanning y 3 to 9.
        Box("Wall", t, new Vector3(125f, 6f), new Vector3(1f, 6f), false);
        Box<DirectionCheck>("DirectionCheck", t, new Vector3(118f, 2f), new Vector3(1f, 4f));

        var zipline = Box<Zipline>("Zipline", t, new Vector3(135f, 3.5f), new Vector3(4f, 7f));
        zipline.startPosition = Point("Start", zipline.transform, new Vector3(133f, 7f)).gameObject;
        zipline.finishPosition = Point("Finish", zipline.transform, new Vector3(165f, 4f)).gameObject;
        zipline.speedMultiplier = 1.5f;

        Box<PolePlatform>("Pole", t, new Vector3(180f, 2.4f), new Vector3(1f, 3f)).exitDirection = new Vector3(7f, 9f);
        var rope = Box<Rope>("Rope", t, new Vector3(195.5f, 1.5f), new Vector3(5f, 3f));
        rope.exitDirection = new Vector3(6f, 8f);
        // These two points are the rope's only children, so GetClosestRope picks between them; a
        // runner at y 1 hangs 7 below the top it takes.
        Point("RopeTop1", rope.transform, new Vector3(194f, 8f));
        Point("RopeTop2", rope.transform, new Vector3(197f, 8f));
        Box<RopeExit>("RopeExit", t, new Vector3(199f, 3f), new Vector3(1.5f, 2f));
        Box<LadderPlatform>("Ladder", t, new Vector3(215f, 3.5f), new Vector3(1f, 7f)).exitDirection = new Vector3(6f, 6f);
        Box<LadderExit>("LadderExit", t, new Vector3(215f, 6.5f), new Vector3(1f, 1f));
        // With Swing's default length 3 the pivot is at y 4; the exit x is positive, so the seat
        // swings toward +x, reaching about (237.8, 3.0) at the default 70 degrees.
        var swing = Box<Swing>("Swing", t, new Vector3(235f, 1f), new Vector3(1.5f, 2f));
        swing.exitDirection = new Vector3(8f, 9f);
        swing.disabledXVelocity = true;
        var boots = Box<AirBootsPlatform>("AirBoots", t, new Vector3(255f, 3.5f), new Vector3(2f, 2f));
        boots.exitDirection = new Vector3(9f, 12f);
        Host.SetField(boots, "airForce", 40f);
        Host.SetField(boots, "forceAcceleration", 20f);
        Host.SetField(boots, "maxAirForce", 60f);
        Box("RootMotion", t, new Vector3(270f, 2f), new Vector3(1f, 4f), true).tag = "RootMotion";
        // Sends runners from x 290 to x -15, left of the LevelFinish at x -5 that MakeLevel
        // places, so each lap passes the finish.
        Teleport(t, 290f, -15f);

        BonusLevel = MakeLevel("BonusLevel", -1000f, 1);
        Ground("Ground", BonusLevel.transform, -1025f, -900f);
        CoinPath(BonusLevel.transform, -990f, -920f);
        Teleport(BonusLevel.transform, -910f, -1015f);
        // Inactive, so FindObjectOfType in the previews only sees main-level objects.
        BonusLevel.gameObject.SetActive(false);

        BuildCoins();
    }

    static Level MakeLevel(string name, float x, int starts)
    {
        var level = new GameObject(name).AddComponent<Level>();
        level.startPoints = new List<Transform>();
        for (var i = 0; i < starts; i++)
        {
            // Start points sit 2 apart, beginning 2 right of x, at y 1: x 2, 4, 6 and 8 for the
            // main level.
            level.startPoints.Add(Point("StartPoint" + i, level.transform, new Vector3(x + 2f + 2f * i, 1f)));
        }
        Box<LevelFinish>("LevelFinish", level.transform, new Vector3(x - 5f, 3f), new Vector3(1f, 6f));
        return level;
    }

    static void Teleport(Transform level, float x, float targetX)
    {
        // The trigger spans y 0 to 6, and its target puts runners at y 1.
        Host.SetField(Box<Teleport>("Teleport", level, new Vector3(x, 3f), new Vector3(2f, 6f)), "target",
            Point("TeleportTarget", level, new Vector3(targetX, 1f)));
    }

    static void CoinPath(Transform level, float from, float to)
    {
        var path = new GameObject("CoinPath").AddComponent<SplineComputer>();
        path.transform.SetParent(level);
        // A straight two-point spline at y 1 between from and to.
        path.SetPoints(new[] { new SplinePoint(new Vector3(from, 1f)), new SplinePoint(new Vector3(to, 1f)) });
        Host.SetField(path.gameObject.AddComponent<CoinPath>(), "coinDisance", 2f);
    }

    // The coin prefab (CoinManager's, built with the UI): a trigger whose first child spins.
    static void BuildCoins()
    {
        var coin = new GameObject("Coin");
        coin.AddComponent<BoxCollider>().isTrigger = true;
        CoinPrefab = coin.AddComponent<Coin>();
        CoinPrefab.type = CoinType.Gold;
        Part("Gold", coin.transform);
        Host.MakePrefab(coin);
    }

    static GameObject Ground(string name, Transform level, float from, float to)
    {
        // Centered at the midpoint at y -0.5 with height 1, so the top is y 0: Ground1, from -25
        // to 40, is 65 wide and centered at 7.5.
        return Box(name, level, new Vector3((from + to) / 2f, -0.5f), new Vector3(to - from, 1f), false);
    }

    static T Box<T>(string name, Transform level, Vector3 position, Vector3 scale) where T : Component
    {
        return Box(name, level, position, scale, true).AddComponent<T>();
    }

    static GameObject Box(string name, Transform level, Vector3 position, Vector3 scale, bool trigger)
    {
        var box = Point(name, level, position);
        // Depth stays 1 whatever scale.z is.
        box.localScale = new Vector3(scale.x, scale.y, 1f);
        box.gameObject.AddComponent<BoxCollider>().isTrigger = trigger;
        return box.gameObject;
    }

    static Transform Point(string name, Transform parent, Vector3 position)
    {
        var point = Part(name, parent);
        // World position, set after parenting, so the level's own transform does not shift it.
        point.position = position;
        return point;
    }
}
