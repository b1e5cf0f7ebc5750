using UnityEngine;

/// <summary>
/// The scene, built in code as the engine would load it: the runners, the levels, the store and the screens.
/// </summary>
public static partial class Scene
{
    public static void Build()
    {
        Host.BeginLoad();
        BuildRunners();
        BuildLevel();
        BuildStore();
        BuildUi();
        Host.EndLoad();
    }
}
