// The host's side of the uGUI and text components: clicks, slides and the printed screen.
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Finds uGUI components by their game object's name among the live components the engine reports,
/// and acts on them. Click fires a Button's onClick or, if there is no button, flips a Toggle.
/// Slide sets a Slider, a TMP_Dropdown or both. Describe appends a "name: value" line for each
/// non-empty TMP text, each slider and each toggle. When names repeat, the first live match is
/// used.
/// </summary>
internal static class Ugui
{
    static T Live<T>(string objectName) where T : Component =>
        Engine.LiveComponents<T>().FirstOrDefault(c => c.gameObject.name == objectName);

    internal static bool Click(string objectName)
    {
        var button = Live<UnityEngine.UI.Button>(objectName);
        if (button != null) {
            button.onClick.Invoke();
            return true;
        }
        var toggle = Live<UnityEngine.UI.Toggle>(objectName);
        if (toggle == null) return false;
        toggle.isOn = !toggle.isOn;
        return true;
    }

    internal static bool Slide(string objectName, float value)
    {
        var slider = Live<UnityEngine.UI.Slider>(objectName);
        if (slider != null) slider.value = value;
        var dropdown = Live<TMP_Dropdown>(objectName);
        // The cast truncates toward zero, so 2.9 selects option 2 and -0.5 selects option 0.
        if (dropdown != null) dropdown.value = (int)value;
        return slider != null || dropdown != null;
    }

    internal static void Describe(StringBuilder sb)
    {
        foreach (var t in Engine.LiveComponents<TMP_Text>())
            if (!string.IsNullOrEmpty(t.text))
                sb.AppendLine(t.gameObject.name + ": " + t.text.Replace("\n", " "));
        foreach (var s in Engine.LiveComponents<UnityEngine.UI.Slider>())
            sb.AppendLine(s.gameObject.name + ": " + s.value.ToString(CultureInfo.InvariantCulture));
        foreach (var t in Engine.LiveComponents<UnityEngine.UI.Toggle>())
            sb.AppendLine(t.gameObject.name + ": " + (t.isOn ? "on" : "off"));
    }
}
