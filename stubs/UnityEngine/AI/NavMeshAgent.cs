// Stand-in for UnityEngine.AI.NavMeshAgent: steers straight toward its destination on the ground plane.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public Vector3 velocity { get; set; }
        bool _hasPath;
        Vector3 _destination;

        public Vector3 destination { get => _destination; set => SetDestination(value); }

        /// <summary>
        /// This always succeeds and steers in a straight line over the XZ plane; Unity plans a
        /// route on the NavMesh and can return false.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        public float remainingDistance => _hasPath ? Flat(_destination - transform.position).magnitude : 0f;

        void OnDisable() => velocity = Vector3.zero;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal override void EngineLateUpdate()
        {
            float dt = Time.deltaTime;
            if (dt <= 0) return;
            var t = transform;
            Vector3 to = _hasPath ? Flat(_destination - t.position) : Vector3.zero;
            float dist = to.magnitude;
            float left = dist - Mathf.Max(stoppingDistance, 0.01f); // brakes to stop at the stopping distance
            Vector3 want = left > 0 ? to / dist * Mathf.Min(Mathf.Min(speed, System.MathF.Sqrt(2f * acceleration * left)), left / dt) : Vector3.zero;
            velocity = Vector3.MoveTowards(Flat(velocity), want, acceleration * dt);
            t.position += velocity * dt;
            if (want == Vector3.zero || angularSpeed <= 0) return;
            var e = t.eulerAngles;
            float turn = ((System.MathF.Atan2(want.x, want.z) * Mathf.Rad2Deg - e.y) % 360 + 540) % 360 - 180;
            t.eulerAngles = new Vector3(e.x, e.y + Mathf.Clamp(turn, -angularSpeed * dt, angularSpeed * dt), e.z);
        }
    }
}
