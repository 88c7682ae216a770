// Stand-in for UnityEngine.TrailRenderer (Unity engine): leaves points behind its moving object on the frame loop, which fade after `time`.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        private static readonly List<TrailRenderer> s_Trails = new List<TrailRenderer>();

        private readonly List<Vector3> m_Points = new List<Vector3>();
        private readonly List<float> m_PointTimes = new List<float>();
        private readonly StrokeStyle m_Style = new StrokeStyle();
        private float m_LastMoveTime;
        private Vector3? m_LastEmitted;

        static TrailRenderer()
        {
            Engine.LateUpdated += UpdateTrails;
            Engine.ResetDone += () => s_Trails.Clear();
        }

        public TrailRenderer()
        {
            s_Trails.Add(this);
        }

        // Seconds a point lasts.
        public float time { get; set; } = 5f;

        public bool emitting { get; set; } = true;

        // Distance the object moves before a new point is left (Unity's default minVertexDistance).
        private const float k_MinVertexDistance = 0.1f;

        // Destroys the object once it has stood still for `time` seconds.
        public bool autodestruct { get; set; }

        public void Clear()
        {
            m_Points.Clear();
            m_PointTimes.Clear();
            m_LastEmitted = null;
        }

        /// <summary>
        /// Private here; Unity's TrailRenderer has a public AddPosition for adding points by hand.
        /// </summary>
        private void AddPosition(Vector3 position)
        {
            m_Points.Add(position);
            m_PointTimes.Add(Time.time);
        }

        public Color startColor
        {
            get => m_Style.StartColor;
            set => m_Style.StartColor = value;
        }

        public Color endColor
        {
            get => m_Style.EndColor;
            set => m_Style.EndColor = value;
        }

        private static void UpdateTrails()
        {
            foreach (TrailRenderer trail in s_Trails.ToArray())
            {
                if (IsAlive(trail) && trail.m_GameObject != null && trail.m_GameObject.IsLive)
                {
                    trail.Step();
                }
            }
        }

        private void Step()
        {
            float now = Time.time;
            while (m_PointTimes.Count > 0 && now - m_PointTimes[0] > time)
            {
                m_Points.RemoveAt(0);
                m_PointTimes.RemoveAt(0);
            }
            Vector3 position = transform.position;
            if (emitting && enabled)
            {
                // The 0.1 spacing is fixed here, whereas Unity exposes it as the settable
                // minVertexDistance property.
                if (!m_LastEmitted.HasValue || (position - m_LastEmitted.Value).magnitude >= k_MinVertexDistance)
                {
                    AddPosition(position);
                    m_LastEmitted = position;
                    m_LastMoveTime = now;
                }
            }
            if (autodestruct && m_Points.Count == 0 && now - m_LastMoveTime > time)
            {
                Destroy(m_GameObject);
            }
        }

        internal override Bounds? LocalBounds()
        {
            if (m_Points.Count == 0)
            {
                return null;
            }
            Bounds result = new Bounds(transform.InverseTransformPoint(m_Points[0]), Vector3.zero);
            foreach (Vector3 point in m_Points)
            {
                result.Encapsulate(transform.InverseTransformPoint(point));
            }
            return result;
        }

        internal override void OnDestroyedByEngine()
        {
            base.OnDestroyedByEngine();
            s_Trails.Remove(this);
        }
    }
}
