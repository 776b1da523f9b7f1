// Stand-in for Camera: settings only, nothing is rendered.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        public static Camera main {
            get {
                var live = Engine.LiveComponents<Camera>().ToList();
                return live.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? live.FirstOrDefault();
            }
        }
    }
}
