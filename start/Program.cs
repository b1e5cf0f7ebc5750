/*
 * Main sets the culture, builds the scene through Scene.Build, runs a first frame and then reads
 * commands until quit or the end of input. Clicks, typing, taps and waits go to Host, which
 * advances the frames. Runner and Screen each turn the live objects into a text report: Runner
 * covers the player runner, Screen the visible UI.
 */
using System;
using System.Globalization;
using System.Linq;
using GameUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. It builds the scene, runs the frames and takes the user's taps and clicks as typed
/// commands, one a line, from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Reports such as the F2 time and speed are formatted with the current culture, so this
        // keeps a dot as the decimal mark on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Build();
        Host.Frame();
        Console.WriteLine("commands: screen, click NAME, type NAME TEXT, tap, wait SECONDS, runner, preview KIND, quit");
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // At most two parts and no empty ones: a blank line is skipped, and "type Name hello
            // world" leaves arg as "Name hello world".
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "quit":
                    return;
                case "screen":
                    Console.WriteLine(Screen());
                    break;
                case "click":
                    Console.WriteLine(Host.Click(arg) ? "clicked " + arg : "nothing to click named " + arg);
                    // After a click, as after a tap, one frame runs before the next command is
                    // read.
                    Host.Frame();
                    break;
                case "type":
                    // Splits off the field name once more so the text keeps its spaces; with no
                    // text part the field is set empty.
                    var field = arg.Split(' ', 2);
                    var input = Host.Find(field[0])?.GetComponent<TMP_InputField>();
                    if (input != null) input.text = field.Length > 1 ? field[1] : "";
                    Console.WriteLine(input != null ? "typed into " + field[0] : "no text field named " + field[0]);
                    break;
                case "tap":
                    Host.Tap();
                    Host.Frame();
                    Console.WriteLine(Runner());
                    break;
                case "wait":
                    Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    Console.WriteLine("time " + Time.time.ToString("F2"));
                    break;
                case "runner":
                    Console.WriteLine(Runner());
                    break;
                case "preview":
                    Console.WriteLine(Scene.Preview(arg));
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
    }

    public static string Runner()
    {
        var p = Scene.Player;
        // GetComponentInChildren skips inactive objects by default, so this is the first active
        // one of the runner's characters.
        var character = p.GetComponentInChildren<CharacterBase>();
        var anim = p.GetCurrentAnim();
        // Tries "isJumped", "OnWall" and every PlayerState name as animator bools, keeps the true
        // ones, then adds CurrentState, which the last filter drops when null.
        var bools = new[] { "isJumped", "OnWall" }.Concat(Enum.GetNames(typeof(PlayerState))).Where(anim.GetBool).Append(anim.CurrentState).Where(b => b != null);
        var fx = new[] { "StepFx", "SlideFx" }.Where(n => Shown(character, n));
        var rank = character.GetComponentInChildren<TextMeshPro>();
        // Rank appears whenever a TextMeshPro exists under the character, even with empty text;
        // crown and skull appear only when active.
        var marks = new[] { rank != null ? "rank " + rank.text : null, Shown(character, "Crown") ? "crown" : null, Shown(character, "Skull") ? "skull" : null }.Where(m => m != null).ToList();
        return $"runner at {p.transform.position} state {p.GetState()} direction {p.GetMoveDirection()} " +
               $"speed x{p.GetSpeedMultiplier():F2} playing {p.isGamePlaying}; gold {GameManager.Instance.GoldCount}; " +
               $"camera {Scene.MainCamera.transform.position}; season {SeasonManager.CurrentSeason}; " +
               $"AI {string.Join(" ", Scene.AiMaterials.Select(m => m.mainTexture?.name ?? "none"))}; " +
               $"character {character.id} {character.GetComponentInChildren<SkinnedMeshRenderer>().material?.mainTexture?.name ?? "none"} " +
               $"anim {string.Join(" ", bools)} fx {string.Join(" ", fx)} marks {(marks.Count > 0 ? string.Join(" ", marks) : "none")}";
    }

    /// <summary>
    /// Checks activeSelf only, so a part counts as shown even while a parent is inactive; Find
    /// looks at direct children only.
    /// </summary>
    static bool Shown(CharacterBase character, string part) => character.transform.Find(part).gameObject.activeSelf;

    static bool Visible(GameObject g)
    {
        // Hidden when inactive in the hierarchy or when it or any parent has a CanvasGroup at
        // alpha 0 or below, so a button under a panel faded to 0 is left out though active.
        if (!g.activeInHierarchy) return false;
        for (var t = g.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0) return false;
        }
        return true;
    }

    /// <summary>The panels shown, then the texts, bars (their width) and buttons visible on them.</summary>
    public static string Screen()
    {
        var shown = Host.Objects.Where(g => Visible(g) && g.transform is RectTransform).ToList();
        // A panel is any shown object with a CanvasGroup or one of these panel components.
        var panels = shown.Where(g => g.GetComponent<CanvasGroup>() != null || g.GetComponent<UiPanelBase>() != null ||
                                      g.GetComponent<StoreManager>() != null || g.GetComponent<BonusLoadingUi>() != null ||
                                      g.GetComponent<BonusFinishUi>() != null);
        var lines = new System.Collections.Generic.List<string> { "shown: " + string.Join(", ", panels.Select(g => g.name)) };
        foreach (var g in shown)
        {
            var text = g.GetComponent<TextMeshProUGUI>();
            if (text != null && text.text != "") lines.Add($"  text {g.name}: {text.text}");
            var image = g.GetComponent<Image>();
            if (image != null && image.sprite != null) lines.Add($"  image {g.name}: {image.sprite.name}");
            // Bars are found by the name suffix; the width is rounded to a whole number, so 137.6
            // shows 138.
            if (g.name.EndsWith("Bar")) lines.Add($"  bar {g.name}: {((RectTransform)g.transform).sizeDelta.x:0}");
            var button = g.GetComponent<Button>();
            // A non-interactable button is marked disabled; objects with a click handler but no
            // Button are listed as items.
            if (button != null) lines.Add($"  button {g.name}" + (button.interactable ? "" : " (disabled)"));
            else if (g.GetComponent<IPointerClickHandler>() != null) lines.Add($"  item {g.name}");
        }
        return string.Join(Environment.NewLine, lines);
    }
}
