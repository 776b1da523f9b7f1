using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host's part: the player's keyboard and mouse from typed commands, and the screen as text.
/// </summary>
internal static class Host
{
    /// <summary>Frames follow the clock when set; tests run unpaced.</summary>
    internal static bool Paced;

    internal static void Start()
    {
        Engine.QuitRequested = false;
        Devices.Reset();
        Engine.LoadScene(SceneBuilder.Build);
        Frames(2);
    }

    internal static void Stop() => Engine.Unload();

    private static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.QuitRequested; i++)
        {
            var start = DateTime.UtcNow;
            Engine.Frame();
            var left = 1000.0 / 60 - (DateTime.UtcNow - start).TotalMilliseconds;
            if (Paced && left > 0) Thread.Sleep(TimeSpan.FromMilliseconds(left));
        }
    }

    private static void Wait(float seconds)
    {
        var end = Time.unscaledTime + seconds;
        while (Time.unscaledTime < end - 1e-4f && !Engine.QuitRequested) Frames(1);
    }

    /// <summary>KEY may name several controls joined by '+', held together.</summary>
    private static void Keys(string keys, bool down)
    {
        foreach (var k in keys.Split('+')) if (down) Devices.Press(k); else Devices.Release(k);
    }

    /// <summary>Runs one typed command and returns the screen after it, or an error line.</summary>
    internal static string Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Screen();
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "press":
                    Keys(words[1], true); Frames(1); Keys(words[1], false); Frames(1);
                    break;
                case "hold":
                    Keys(words[1], true); Wait(Number(2));
                    var held = Screen();
                    Keys(words[1], false); Frames(1);
                    return held;
                case "mouse":
                    Devices.MoveMouse(Number(1), Number(2)); Frames(1);
                    break;
                case "click":
                    if (!UiScreen.Click(words[1]) && !Ugui.Click(words[1])) return "No button " + words[1] + " on the screen";
                    Frames(1);
                    break;
                case "slide":
                    if (!UiScreen.Slide(words[1], Number(2)) && !Ugui.Slide(words[1], Number(2))) return "No slider " + words[1] + " on the screen";
                    Frames(1);
                    break;
                case "wait":
                    Wait(Number(1));
                    break;
                case "quit":
                    Engine.QuitRequested = true;
                    return "Bye";
                default:
                    return "Unknown command: " + words[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            return "Usage: press KEY | hold KEY SECONDS | mouse DX DY | click NAME | slide NAME VALUE | wait SECONDS | quit";
        }
        return Screen();
    }

    internal static string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"--- {Time.time:F1} s ---");
        UiScreen.Describe(sb);
        Ugui.Describe(sb);
        var outlined = UnityEngine.Object.FindObjectsOfType<Outline>().Where(o => o.isActiveAndEnabled).Select(Outlined).ToList();
        if (outlined.Count > 0) sb.AppendLine("Outlined: " + string.Join(", ", outlined));
        var cam = UnityEngine.Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
        if (cam != null && Physics.Raycast(cam.transform.position, cam.transform.forward, out var hit, 100f))
            sb.AppendLine($"Looking at: {hit.collider.gameObject.name} ({hit.distance:F1} m)");
        else
            sb.AppendLine("Looking at: nothing");
        return sb.ToString();
    }

    /// <summary>An outlined object's name; a model's with its parent's, an item's with the item's name.</summary>
    private static string Outlined(Outline outline)
    {
        var parent = outline.transform.parent;
        if (parent == null) return outline.name;
        var item = parent.GetComponent<Inventory.ItemObject>();
        return (item ? item.referenceItem.displayName : parent.name) + "/" + outline.name;
    }
}
