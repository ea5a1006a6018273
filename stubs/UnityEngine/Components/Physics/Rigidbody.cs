// Stand-in for Unity's Rigidbody: moves its transform by its velocity each fixed step unless kinematic; forces
// change the velocity as Unity's default ForceMode.Force does over one step (F * fixedDeltaTime / mass).
// No gravity and no collision response.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic, freezeRotation;

        public Rigidbody() => Physics.Hook();
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);
        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);
        // Force falls off linearly to zero at the radius, along the line from the explosion to the body.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var d = position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 0f ? d / dist : Vector3.up) * (explosionForce * k));
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            if (velocity.sqrMagnitude > 0f) transform.position += velocity * dt;
            if (freezeRotation || angularVelocity.sqrMagnitude == 0f) return;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity.normalized) * transform.rotation;
        }
    }
}
