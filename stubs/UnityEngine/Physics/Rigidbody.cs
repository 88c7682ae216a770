// Stand-in for UnityEngine.Rigidbody (Unity engine): a body that its velocity moves each fixed step; forces change the velocity.
// Plainly: no gravity and no contact response (bodies pass through each other; the callbacks still fire).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;
        private float m_Mass = 1f;
        private bool m_IsKinematic;
        private bool m_UseGravity = true;

        public Rigidbody()
        {
            PhysicsWorld.Register(this);
        }

        public Vector3 velocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        // Radians a second, around the vector's axis.
        public Vector3 angularVelocity
        {
            get => m_AngularVelocity;
            set => m_AngularVelocity = value;
        }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = Mathf.Max(value, 1e-7f);
        }

        // A kinematic body is moved only by its transform: velocity and forces don't move it.
        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        // Held and reported back; the stand-in simulates no gravity.
        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            m_Velocity += VelocityChange(force, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            m_Velocity += VelocityChange(force, mode);
            Vector3 torque = Vector3.Cross(position - transform.position, force);
            m_AngularVelocity += VelocityChange(torque, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            m_AngularVelocity += VelocityChange(torque, mode);
        }

        // A force pushing away from the explosion, fading to nothing at its radius (everywhere full when the radius is 0);
        // the upwards modifier lowers the explosion's centre for the direction, lifting the body.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            Vector3 bodyPosition = transform.position;
            float distance = Vector3.Distance(bodyPosition, explosionPosition);
            float strength = explosionForce;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius)
                {
                    return;
                }
                strength *= 1f - distance / explosionRadius;
            }
            Vector3 direction = bodyPosition - (explosionPosition - Vector3.up * upwardsModifier);
            if (direction.sqrMagnitude < 1e-12f)
            {
                direction = Vector3.up;
            }
            AddForce(direction.normalized * strength, mode);
        }

        private Vector3 VelocityChange(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return force / m_Mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration:
                    return force * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return force / m_Mass;
                default:
                    return force;
            }
        }

        // One fixed step: the velocity moves the body, the angular velocity turns it.
        internal void Simulate(float deltaTime)
        {
            if (m_IsKinematic)
            {
                return;
            }
            Transform t = transform;
            if (m_Velocity != Vector3.zero)
            {
                t.position += m_Velocity * deltaTime;
            }
            float angularSpeed = m_AngularVelocity.magnitude;
            if (angularSpeed > 1e-6f)
            {
                t.rotation = Quaternion.AngleAxis(angularSpeed * deltaTime * Mathf.Rad2Deg, m_AngularVelocity / angularSpeed) * t.rotation;
            }
        }
    }
}
