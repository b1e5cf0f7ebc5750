// Stand-in for the engine's services (time, random, log, preferences, application, resources, input) and its rendering
// components, which only keep what is set on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        /// <summary>
        /// The seed is fixed, so every run gives the same sequence. Unity seeds its generator
        /// differently at each startup.
        /// </summary>
        static System.Random rng = new System.Random(1);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int min, int max) => max > min ? min + rng.Next(max - min) : min;
        /// <summary>
        /// The float range excludes max here, because NextDouble stays below 1. Unity's float Range
        /// can also return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Player preferences, kept in memory for the session.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T fallback) => values.TryGetValue(key, out var v) && v is T t ? t : fallback;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = MachineLanguage();
        /// <summary>
        /// Adds the address to Host.OpenedUrls instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Host.OpenedUrls.Add(url);

        internal static SystemLanguage MachineLanguage()
        {
            var culture = CultureInfo.CurrentUICulture;
            switch (culture.TwoLetterISOLanguageName)
            {
                case "en": return SystemLanguage.English;
                case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                case "iv": return SystemLanguage.English;
                default: return SystemLanguage.Unknown;
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Loads text assets from the Resources folder beside the program (any extension).</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            // Any type other than TextAsset gives null here, while Unity also loads sprites,
            // prefabs and other assets.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    /// <summary>The screen's touch: a tap given to Host.Tap is the press of the next frame.</summary>
    public static class Input
    {
        internal static bool pending, tapped;
        public static bool GetMouseButtonDown(int button) => button == 0 && tapped;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Material() { }
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>Keeps the state played and the parameters set; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string CurrentState { get; private set; }
        public float NormalizedTime { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            CurrentState = stateName;
            NormalizedTime = normalizedTime;
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
    }

    /// <summary>Alive for its duration after Play; draws nothing.</summary>
    public class ParticleSystem : Component
    {
        float startedAt = float.NegativeInfinity;
        public float duration { get; set; } = 1;
        public void Play() => startedAt = Time.time;
        public bool IsAlive() => Time.time - startedAt < duration;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
