// Stand-in for UnityEngine.Camera (Unity engine): holds its settings and does the real projection math between world, viewport and screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        private float? m_Aspect;

        static Camera()
        {
            Engine.ResetDone += () => s_Cameras.Clear();
        }

        public Camera()
        {
            s_Cameras.Add(this);
        }

        // The first enabled camera tagged "MainCamera", or null, as in Unity.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in s_Cameras)
                {
                    if (IsAlive(camera) && camera.IsRendering && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private bool IsRendering => enabled && m_GameObject != null && m_GameObject.IsLive;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float depth { get; set; }

        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);

        // Normalized viewport rectangle on the target.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public RenderTexture targetTexture { get; set; }

        private int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;

        private int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        private Rect PixelRect => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);

        public int pixelWidth => Mathf.RoundToInt(PixelRect.width);

        public int pixelHeight => Mathf.RoundToInt(PixelRect.height);

        public float aspect
        {
            get => m_Aspect ?? (pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight);
            set => m_Aspect = value;
        }

        // Renders into the target texture: with nothing to rasterize here, the target is cleared to the background colour.
        public void Render()
        {
            // Without a targetTexture this does nothing at all, whereas Unity's Render draws the
            // camera's view to the screen; with one, the target only gets the background colour
            // and no scene objects are drawn.
            if (targetTexture != null)
            {
                targetTexture.Fill(backgroundColor);
            }
        }

        // What the screen shows: the background of the last-drawn (highest depth) camera that renders to the screen.
        internal static Color ScreenColor()
        {
            Camera top = null;
            foreach (Camera camera in s_Cameras)
            {
                if (IsAlive(camera) && camera.IsRendering && camera.targetTexture == null && (top == null || camera.depth >= top.depth))
                {
                    top = camera;
                }
            }
            return top != null ? top.backgroundColor : Color.black;
        }

        // Half extents of the view at one unit of depth (perspective) or in world units (orthographic).
        private Vector2 HalfExtents
        {
            get
            {
                float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(halfHeight * aspect, halfHeight);
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Vector2 half = HalfExtents;
            float scale = orthographic ? 1f : local.z;
            if (Mathf.Approximately(scale, 0f))
            {
                scale = 1e-6f;
            }
            return new Vector3(0.5f + local.x / (2f * half.x * scale), 0.5f + local.y / (2f * half.y * scale), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents;
            float scale = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x * scale, (position.y - 0.5f) * 2f * half.y * scale, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pixels = PixelRect;
            return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        internal override void OnDestroyedByEngine()
        {
            base.OnDestroyedByEngine();
            s_Cameras.Remove(this);
        }
    }
}
