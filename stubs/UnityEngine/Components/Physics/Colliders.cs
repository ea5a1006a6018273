// Stand-in for Unity's colliders, Collision and RaycastHit: a collider is its world bounding box.

namespace UnityEngine
{
    /// <summary>
    /// Colliders are world boxes, bounded by WorldBounds around eight transformed corners; a plain
    /// Collider is a unit box.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() => Physics.Hook();
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        // A plain collider is a unit box under its transform.
        public virtual Bounds bounds => WorldBounds(transform, Vector3.zero, Vector3.one);

        // The world axis-aligned box around a local box (center, size) under t.
        internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
        {
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(corner, size)));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => WorldBounds(transform, center, size);
    }

    public class WheelCollider : Component
    {
        public float brakeTorque, motorTorque, steerAngle, rpm;
        /// <summary>
        /// Returns the transform's pose, unlike Unity, which places the wheel by suspension and
        /// spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Vector3 impulse, relativeVelocity;
        public GameObject gameObject => collider?.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
    }
}
