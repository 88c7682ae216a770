// The physics step of the Unity engine stand-in: moves Rigidbodies, finds overlapping colliders by their world bounds,
// and sends OnTrigger*/OnCollision* messages; also the layer and pair ignore tables and the box tests that queries use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        private sealed class Pair
        {
            public Collider A;
            public Collider B;
            public bool IsTrigger;
        }

        private static readonly List<Collider> s_Colliders = new List<Collider>();
        private static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        private static List<Pair> s_Pairs = new List<Pair>();
        private static readonly HashSet<(int, int)> s_IgnoredPairs = new HashSet<(int, int)>();
        private static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();

        static PhysicsWorld()
        {
            Engine.FixedStepped += Step;
            Engine.ResetDone += Reset;
        }

        internal static void Register(Collider collider) => s_Colliders.Add(collider);

        internal static void Register(Rigidbody body) => s_Bodies.Add(body);

        private static void Reset()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Pairs.Clear();
            s_IgnoredPairs.Clear();
            s_IgnoredLayers.Clear();
        }

        private static (int, int) Key(int a, int b) => a < b ? (a, b) : (b, a);

        internal static void SetIgnoreCollision(Collider a, Collider b, bool ignore)
        {
            (int, int) key = Key(a.GetInstanceID(), b.GetInstanceID());
            if (ignore)
            {
                s_IgnoredPairs.Add(key);
            }
            else
            {
                s_IgnoredPairs.Remove(key);
            }
        }

        internal static void SetIgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
            {
                s_IgnoredLayers.Add(Key(layer1, layer2));
            }
            else
            {
                s_IgnoredLayers.Remove(Key(layer1, layer2));
            }
        }

        internal static bool GetIgnoreLayerCollision(int layer1, int layer2) => s_IgnoredLayers.Contains(Key(layer1, layer2));

        // The live, enabled colliders, in the order they were made.
        internal static List<Collider> ActiveColliders()
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            return s_Colliders.Where(c => c.IsActiveInWorld).ToList();
        }

        // One fixed step, after the scripts' FixedUpdate, as Unity's simulation runs.
        private static void Step()
        {
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            foreach (Rigidbody body in s_Bodies.ToArray())
            {
                if (Object.IsAlive(body) && body.gameObject.IsLive)
                {
                    body.Simulate(Time.fixedDeltaTime);
                }
            }

            List<Pair> current = FindPairs();
            Dictionary<(int, int), Pair> previous = s_Pairs.ToDictionary(p => Key(p.A.GetInstanceID(), p.B.GetInstanceID()));
            s_Pairs = current;

            foreach (Pair pair in current)
            {
                (int, int) key = Key(pair.A.GetInstanceID(), pair.B.GetInstanceID());
                bool stays = previous.TryGetValue(key, out Pair before) && before.IsTrigger == pair.IsTrigger;
                if (before != null)
                {
                    previous.Remove(key);
                }
                if (before != null && !stays)
                {
                    Notify(before, "Exit");
                }
                Notify(pair, stays ? "Stay" : "Enter");
            }
            foreach (Pair gone in previous.Values)
            {
                // A collider destroyed, disabled or deactivated while touching is dropped without a message.
                if (gone.A.IsActiveInWorld && gone.B.IsActiveInWorld)
                {
                    Notify(gone, "Exit");
                }
            }
        }

        // The touching pairs where at least one side has a Rigidbody; a collision (not trigger) pair needs a non-kinematic one.
        private static List<Pair> FindPairs()
        {
            List<Collider> colliders = ActiveColliders();
            int count = colliders.Count;
            Bounds[] bounds = new Bounds[count];
            Rigidbody[] bodies = new Rigidbody[count];
            for (int i = 0; i < count; i++)
            {
                bounds[i] = colliders[i].bounds;
                bodies[i] = colliders[i].attachedRigidbody;
            }

            List<Pair> pairs = new List<Pair>();
            for (int i = 0; i < count; i++)
            {
                if (bodies[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < count; j++)
                {
                    // Each pair once: from its first moving side.
                    if (j == i || (bodies[j] != null && j < i) || bodies[j] == bodies[i])
                    {
                        continue;
                    }
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Touch is judged by overlapping world bounds rather than by shapes as in
                    // Unity, so sphere or turned colliders can report touching while still apart.
                    if (!bounds[i].Intersects(bounds[j]))
                    {
                        continue;
                    }
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || s_IgnoredPairs.Contains(Key(a.GetInstanceID(), b.GetInstanceID())))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = !bodies[i].isKinematic || (bodies[j] != null && !bodies[j].isKinematic);
                    if (!trigger && !dynamic)
                    {
                        continue;
                    }
                    pairs.Add(new Pair { A = a, B = b, IsTrigger = trigger });
                }
            }
            return pairs;
        }

        private static void Notify(Pair pair, string phase)
        {
            string message = (pair.IsTrigger ? "OnTrigger" : "OnCollision") + phase;
            SendToBoth(pair.A, pair.B, message, pair.IsTrigger, phase == "Exit");
            SendToBoth(pair.B, pair.A, message, pair.IsTrigger, phase == "Exit");
        }

        // Sends the message to the scripts of the collider's GameObject, and of its Rigidbody's GameObject when that is another one.
        private static void SendToBoth(Collider self, Collider other, string message, bool trigger, bool exit)
        {
            if (!IsAliveCollider(self) || !IsAliveCollider(other))
            {
                return;
            }
            object argument = trigger ? other : (object)MakeCollision(self, other, exit);
            GameObject go = self.gameObject;
            SendToScripts(go, message, argument);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != go)
            {
                SendToScripts(body.gameObject, message, argument);
            }
        }

        private static bool IsAliveCollider(Collider c) => Object.IsAlive(c) && c.m_GameObject != null && !c.m_GameObject.m_Destroyed;

        // Unity calls these messages on disabled scripts too.
        private static void SendToScripts(GameObject go, string message, object argument)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is MonoBehaviour script && Object.IsAlive(script) && script.m_Awoken)
                {
                    Engine.SendMessage(script, message, argument);
                }
            }
        }

        private static Collision MakeCollision(Collider self, Collider other, bool exit)
        {
            Rigidbody selfBody = self.attachedRigidbody;
            Rigidbody otherBody = other.attachedRigidbody;
            Vector3 selfVelocity = selfBody != null ? selfBody.velocity : Vector3.zero;
            Vector3 otherVelocity = otherBody != null ? otherBody.velocity : Vector3.zero;
            ContactPoint[] contacts = exit ? new ContactPoint[0] : new[] { Contact(self, other) };
            return new Collision(other, otherBody, contacts, otherVelocity - selfVelocity);
        }

        // One contact at the middle of the two boxes' overlap; the normal along the axis of least overlap, from the other to this.
        private static ContactPoint Contact(Collider self, Collider other)
        {
            Bounds a = self.bounds;
            Bounds b = other.bounds;
            Vector3 min = Vector3.Max(a.min, b.min);
            Vector3 max = Vector3.Min(a.max, b.max);
            int axis = 0;
            float depth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float overlap = max[i] - min[i];
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = i;
                }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
            return new ContactPoint
            {
                m_Point = (min + max) * 0.5f,
                m_Normal = normal,
                m_ThisCollider = self,
                m_OtherCollider = other,
                m_Separation = -Mathf.Max(depth, 0f)
            };
        }

        // Size of the world box around a box of the given size turned by the rotation.
        internal static Vector3 RotatedSize(Quaternion rotation, Vector3 size)
        {
            Vector3 ax = rotation * new Vector3(size.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, size.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, size.z);
            return new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
        }

        // Slab test of a ray (unit direction) against a box: where it enters, the face normal there, and whether it starts inside.
        internal static bool RayBox(Bounds box, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal, out bool startsInside)
        {
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            Vector3 min = box.min;
            Vector3 max = box.max;
            distance = 0f;
            normal = Vector3.zero;
            startsInside = false;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i];
                float d = direction[i];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float tNear = ((d > 0f ? min[i] : max[i]) - o) / d;
                float tFar = ((d > 0f ? max[i] : min[i]) - o) / d;
                if (tNear > enter)
                {
                    enter = tNear;
                    normal = Vector3.zero;
                    normal[i] = d > 0f ? -1f : 1f;
                }
                exit = Mathf.Min(exit, tFar);
                if (enter > exit)
                {
                    return false;
                }
            }
            if (exit < 0f)
            {
                return false;
            }
            startsInside = enter < 0f;
            distance = Mathf.Max(enter, 0f);
            return true;
        }

        // Whether the query sees this collider: its layer in the mask, and triggers as asked.
        internal static bool Passes(Collider collider, int layerMask, QueryTriggerInteraction triggers)
        {
            if ((layerMask & (1 << collider.gameObject.layer)) == 0)
            {
                return false;
            }
            if (!collider.isTrigger)
            {
                return true;
            }
            return triggers == QueryTriggerInteraction.Collide
                || (triggers == QueryTriggerInteraction.UseGlobal && Physics.queriesHitTriggers);
        }
    }
}
