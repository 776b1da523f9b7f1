// Stand-in for Material, Shader and RenderSettings: property values only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        internal Renderer owner;

        public Shader shader { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            color = source.color;
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0;
        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var v) ? v : default;
    }

    public class Shader : Object
    {
        string[] _properties;

        internal static Shader Create(string name, params string[] properties) =>
            new Shader { name = name, _properties = properties };

        public string GetPropertyName(int propertyIndex) => _properties[propertyIndex];
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
