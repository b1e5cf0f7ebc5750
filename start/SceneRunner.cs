/*
 * Creates the player and three AI runners from one recipe, a camera following the player, and a
 * PhysicsSimulation whose test player is the player's CollisionCheck. Each runner carries a
 * Rigidbody, a capsule, CollisionCheck, Controller, CollisionManager and one control per ride,
 * plus four characters whose parts have the names Program's Runner report looks up. Private fields
 * are filled through Host.SetField by name. Preview and PreviewPath run the simulation for the
 * preview command and read its recorded points by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

public static partial class Scene
{
    public static Controller Player;
    public static List<Controller> Ais;
    public static List<Material> AiMaterials;
    public static Camera MainCamera;
    public static CameraFollower CameraFollower;
    public static PhysicsSimulation Simulation;

    const int RunnerLayer = 8;

    // The player and three AI runners, the camera following the player, and the preview tool.
    static void BuildRunners()
    {
        AiMaterials = new List<Material>();
        Player = MakeRunner("Player", false);
        Ais = new List<Controller> { MakeRunner("Ai1", true), MakeRunner("Ai2", true), MakeRunner("Ai3", true) };

        MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        MainCamera.tag = "MainCamera";
        CameraFollower = MainCamera.gameObject.AddComponent<CameraFollower>();
        Host.SetField(CameraFollower, "player", Player);
        Host.SetField(CameraFollower, "speed", 0.2f);
        Host.SetField(CameraFollower, "zDistance", 14f);
        Host.SetField(CameraFollower, "height", 3f);
        Host.SetField(CameraFollower, "moveDistance", 3f);

        Simulation = new GameObject("PhysicsSimulation").AddComponent<PhysicsSimulation>();
        Simulation.testPlayer = Player.GetComponent<CollisionCheck>();
    }

    static Controller MakeRunner(string name, bool ai)
    {
        var go = new GameObject(name);
        go.layer = RunnerLayer;
        var rigid = go.AddComponent<Rigidbody>();
        rigid.useGravity = false;
        var coll = go.AddComponent<CapsuleCollider>();
        var check = go.AddComponent<CollisionCheck>();
        // Leaves out the runner layer 8 and Unity's built-in Ignore Raycast layer 2, so other
        // runners are not in the ground mask.
        check.groundLayerMask = ~(1 << RunnerLayer | 1 << 2);
        var control = go.AddComponent<Controller>();
        control.isAIPlayer = ai;
        Host.SetField(check, "control", control);
        Host.SetField(check, "coll", coll);
        Host.SetField(check, "rigid", rigid);
        go.AddComponent<CollisionManager>();
        go.AddComponent<ZiplineControl>();
        go.AddComponent<AirBootsControl>();
        go.AddComponent<PoleControl>();
        go.AddComponent<RopeControl>();
        go.AddComponent<LadderControl>();
        go.AddComponent<SwingControl>();

        // One material per runner, named after it; only the AI ones are listed, in Ai1, Ai2, Ai3
        // order, for Runner's AI report.
        var material = new Material(name);
        if (ai) AiMaterials.Add(material);
        var characters = new List<CharacterBase>();
        // Four characters with ids 0 to 3; StepFx, SlideFx, Crown and Skull are direct children so
        // transform.Find in Program.Shown reaches them, while Rank sits one level lower under
        // RankHolder.
        for (var id = 0; id < 4; id++)
        {
            var character = Part(name + "Character" + id, go.transform).gameObject.AddComponent<CharacterBase>();
            character.id = id;
            character.gameObject.AddComponent<Animator>();
            character.gameObject.AddComponent<RootMotionManager>();
            Part("Body", character.transform).gameObject.AddComponent<SkinnedMeshRenderer>();
            Host.SetField(character, "stepFx", Part("StepFx", character.transform).gameObject);
            Host.SetField(character, "slideFx", Part("SlideFx", character.transform).gameObject);
            Host.SetField(character, "crown", Part("Crown", character.transform).gameObject);
            Host.SetField(character, "skull", Part("Skull", character.transform).gameObject);
            var rank = Part("Rank", Part("RankHolder", character.transform)).gameObject.AddComponent<TextMeshPro>();
            Host.SetField(character, "rankField", rank);
            characters.Add(character);
        }
        Host.SetField(control, "characters", characters);
        Host.SetField(control, "material", material);
        return control;
    }

    static Transform Part(string name, Transform parent)
    {
        var t = new GameObject(name).transform;
        // worldPositionStays false puts the new object at the parent's local origin; Point then
        // sets its world position.
        t.SetParent(parent, false);
        return t;
    }

    // The `preview KIND` command: the path PreviewPath recorded, summed up then listed.
    public static string Preview(string kind)
    {
        var path = PreviewPath(kind);
        // Null covers both an unknown kind and a kind whose object is missing or inactive, and
        // either gets the list of kinds.
        if (path == null) return "kinds: jump climb doublejump trampoline rope pole slider swing wall snap reset";
        // Takes the highest y; OrderBy is stable, so on a tie the later point is taken.
        var top = path.OrderBy(p => p.y).Last();
        return $"{kind}: {path.Count} points, start {path[0]}, top {top}, end {path[path.Count - 1]}\n" +
               string.Join(" ", path.Select(p => $"({p.x:F1},{p.y:F1})"));
    }

    // Runs the PhysicsSimulation method on the level's objects and returns the path it recorded
    // (snap and reset: the player's position); null for an unknown kind or one whose object the active level lacks.
    public static List<Vector3> PreviewPath(string kind)
    {
        switch (kind)
        {
            case "jump": Simulation.JumpSimulation(); break;
            case "climb": Simulation.JumpAndClimbSimulation(); break;
            case "wall": Simulation.ClimbWall(); break;
            case "doublejump":
                Simulation.JumpSimulation();
                Simulation.doubleJumpRange = 0.5f;
                Simulation.DoubleJump();
                break;
            case "trampoline":
                var trampoline = Object.FindObjectOfType<Trampoline>();
                return trampoline == null ? null : Simulation.TrampolineSimulation(Top(trampoline), trampoline);
            case "slider":
                var slider = Object.FindObjectOfType<SlidePlatform>();
                return slider == null ? null : Simulation.SliderSimulation(Top(slider), slider);
            case "rope":
                var rope = Object.FindObjectOfType<Rope>();
                // Rope, pole and swing start from their transform positions, not their tops.
                return rope == null ? null : Simulation.RopeSimulation(rope.transform.position, rope);
            case "pole":
                var pole = Object.FindObjectOfType<PolePlatform>();
                return pole == null ? null : Simulation.PoleSimulation(pole.transform.position, pole);
            case "swing":
                var swing = Object.FindObjectOfType<Swing>();
                return swing == null ? null : Simulation.SwingSimulation(swing.transform.position, swing);
            // These two record no path here; the player's position after the call stands for it.
            case "snap": Simulation.SnapGround(); return new List<Vector3> { Player.transform.position };
            case "reset": Simulation.ResetPlayer(); return new List<Vector3> { Player.transform.position };
            default: return null;
        }
        // movePoints is private, so it is read by reflection; ToList hands out a copy that a later
        // simulation run does not change.
        var points = typeof(PhysicsSimulation).GetField("movePoints", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((List<Vector3>)points.GetValue(Simulation)).ToList();
    }

    static Vector3 Top(Component platform)
    {
        // Top center of the first collider: the trampoline's gives (112, 0.5, 0), the slide
        // platform's (50, 0, 0).
        var bounds = platform.GetComponentInChildren<Collider>().bounds;
        return new Vector3(bounds.center.x, bounds.max.y, 0f);
    }
}
