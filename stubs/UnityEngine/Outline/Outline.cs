// Stand-in for the outline render effect's component: settings only, nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode { OutlineAll, OutlineVisible, OutlineHidden, OutlineAndSilhouette, SilhouetteOnly }

    public Mode OutlineMode { get; set; }
    public Color OutlineColor { get; set; } = new Color(1, 1, 1, 1);
    public float OutlineWidth { get; set; } = 2;
}
