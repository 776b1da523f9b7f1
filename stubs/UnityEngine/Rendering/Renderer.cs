// Stand-in for Renderer and MeshRenderer: hold materials; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;
        bool _instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial {
            get => _material;
            set { _material = value; _instanced = false; }
        }

        public Material material {
            get {
                if (!_instanced) {
                    _material = _material != null ? new Material(_material) : new Material((Shader)null);
                    _instanced = true;
                }
                return _material;
            }
            set { _material = value; _instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
}
