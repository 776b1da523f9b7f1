// The host's view of the UI Toolkit documents: prints what they display, clicks their buttons, moves their sliders.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.UIElements;

/// <summary>
/// Walks the visual trees of the active, enabled UIDocuments and prints one indented line per
/// element that has something to show. A row is flattened so that its children share one line, and
/// an element with nothing of its own is descended into. Click and Slide look up a shown, enabled
/// Button or Slider by name. Hidden elements, and everything beneath them, are skipped both when
/// printing and when looking up.
/// </summary>
internal static class UiScreen
{
    private static IEnumerable<VisualElement> Roots() =>
        UnityEngine.Object.FindObjectsOfType<UIDocument>().Where(d => d.isActiveAndEnabled).Select(d => d.rootVisualElement);

    private static bool Shown(VisualElement e) => e.style.display.value != DisplayStyle.None && e.visible;

    internal static void Describe(StringBuilder sb)
    {
        foreach (var r in Roots()) Write(sb, r);
    }

    private static void Write(StringBuilder sb, VisualElement e)
    {
        if (!Shown(e)) return;
        var line = e.row ? Flat(e) : Text(e);
        // Text gives null when an element has nothing of its own, so its children are printed
        // instead; an empty string, such as Flat gives for a row without text, prints nothing.
        if (line == null) foreach (var c in e.children) Write(sb, c);
        else if (line != "") sb.Append("  ").AppendLine(line);
    }

    private static string Flat(VisualElement e) => !Shown(e) ? "" :
        Text(e) ?? string.Join(" ", e.children.Select(Flat).Where(t => t != ""));

    private static string Text(VisualElement e)
    {
        switch (e)
        {
            // Button derives from TextElement, so this case must stay above the TextElement case
            // or buttons would print as bare text.
            case Button b:
                return $"[{b.name}: {b.text}{string.Concat(b.GetClasses().Select(c => " ." + c))}{(b.enabledInHierarchy ? "" : " (disabled)")}]";
            case TextElement t:
                var bg = t.style.backgroundColor.value;
                // Flags a visible reddish background: with (0.8, 0.2, 0.2, 1) the line gets "
                // (red)", but with (0.8, 0.6, 0.2, 1) it does not.
                return (t.text ?? "").Replace("\n", " ") + (bg.a > 0 && bg.r > .5f && bg.g < .5f && bg.b < .5f ? " (red)" : "");
            case Slider s:
                return $"[{s.name}] {s.label}: {s.value.ToString("0.##", CultureInfo.InvariantCulture)}";
            case DropdownField d:
                return $"[{d.name}] {d.label}: {d.value}";
        }
        if (e.name == "Health" || e.name == "Air")
            return $"{e.name} {System.Math.Max(0, System.Math.Round(e.style.height.value.value))}%";
        var tint = e.style.unityBackgroundImageTintColor.value;
        if (tint.a <= 0) return null;
        var img = e.style.backgroundImage.value;
        var name = img.texture ? img.texture.name : img.sprite ? img.sprite.name : "image";
        return $"({name} {(tint.r + tint.g + tint.b >= 1.5f ? "lit" : "dim")})";
    }

    // NAME is an element name, or "TEXT/NAME" for the one beside a label showing TEXT (a key-binding row).
    private static T Find<T>(string path) where T : VisualElement
    {
        // Splits at the last slash: "A/B" finds an element named B whose parent also holds a Label
        // reading A. With no slash, i is -1 and the whole path is the name.
        int i = path.LastIndexOf('/');
        string ctx = i < 0 ? null : path.Substring(0, i), name = path.Substring(i + 1);
        return Roots().SelectMany(All).OfType<T>().FirstOrDefault(e => e.name == name && e.enabledInHierarchy &&
            (ctx == null || e.parent != null && e.parent.children.Any(s => s is Label l && l.text == ctx)));
    }

    private static IEnumerable<VisualElement> All(VisualElement e) =>
        Shown(e) ? e.children.SelectMany(All).Prepend(e) : Enumerable.Empty<VisualElement>();

    internal static bool Click(string name)
    {
        var b = Find<Button>(name);
        b?.SimulateClick();
        return b != null;
    }

    internal static bool Slide(string name, float value)
    {
        var s = Find<Slider>(name);
        if (s != null) s.value = value;
        return s != null;
    }
}
