// Stand-in for UnityEngine.Collision (Unity engine): what OnCollisionEnter/Stay/Exit receive about the other collider.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider m_Collider;
        private readonly Rigidbody m_Rigidbody;
        private readonly ContactPoint[] m_Contacts;
        private readonly Vector3 m_RelativeVelocity;

        internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] contacts, Vector3 relativeVelocity)
        {
            m_Collider = other;
            m_Rigidbody = otherBody;
            m_Contacts = contacts;
            m_RelativeVelocity = relativeVelocity;
        }

        public Collider collider => m_Collider;

        // The other body's GameObject when it has a Rigidbody, else the other collider's, as Unity answers.
        public GameObject gameObject => m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject;

        public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
    }
}
