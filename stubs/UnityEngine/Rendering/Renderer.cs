// Stand-in for Renderer and MeshRenderer: hold materials; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get => _material; set => _material = value; }

        public Material material {
            get {
                if (_material == null || _material.owner != this) {
                    _material = _material == null ? new Material((Shader)null) : new Material(_material);
                    _material.owner = this;
                }
                return _material;
            }
            set => _material = value;
        }
    }

    public class MeshRenderer : Renderer { }
}
