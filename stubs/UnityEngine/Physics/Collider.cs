// Stand-in for UnityEngine.Collider (Unity engine): a world box (its bounds) that the physics step and queries use.
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public Collider()
        {
            PhysicsWorld.Register(this);
        }

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        // The Rigidbody on this GameObject or the nearest one above it.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The world axis-aligned box of the collider.
        public Bounds bounds => ComputeBounds();

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        internal virtual Bounds ComputeBounds() => new Bounds(transform.position, Vector3.zero);

        // Active for the physics: alive, enabled, on a live (active, non-prefab) GameObject.
        internal bool IsActiveInWorld => IsAlive(this) && m_Enabled && m_GameObject != null && m_GameObject.IsLive;

        // The world box of a local box (center, extents) under the transform: scaled, rotated, placed.
        internal Bounds WorldBox(Vector3 localCenter, Vector3 localExtents)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Vector3 e = new Vector3(Mathf.Abs(scale.x) * localExtents.x, Mathf.Abs(scale.y) * localExtents.y, Mathf.Abs(scale.z) * localExtents.z);
            return new Bounds(t.TransformPoint(localCenter), PhysicsWorld.RotatedSize(t.rotation, e * 2f));
        }
    }
}
