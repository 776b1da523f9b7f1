// Stand-in for UnityEngine.Rigidbody and ForceMode.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }
        public bool isKinematic { get; set; }

        // Applied at the next physics step: accelerations (per second) and velocity changes.
        Vector3 _accel, _dv;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode) {
                case ForceMode.Force: _accel += force / mass; break;
                case ForceMode.Acceleration: _accel += force; break;
                case ForceMode.Impulse: _dv += force / mass; break;
                default: _dv += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            AddForce(transform.TransformDirection(force), mode);

        // Integrates forces, gravity and drag, then moves the body; returns how far it moved.
        internal Vector3 Integrate(float dt)
        {
            var v = velocity + _accel * dt + _dv;
            _accel = _dv = Vector3.zero;
            if (useGravity) v += Physics.gravity * dt;
            velocity = v / (1f + drag * dt);
            transform.position += velocity * dt;
            return velocity * dt;
        }
    }
}
