// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture with a pivot.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_PivotPixels;
        private float m_PixelsPerUnit;

        private Sprite()
        {
        }

        // `pivot` is normalized (0..1) over the rectangle, as Unity takes it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError($"Could not create sprite ({rect.x}, {rect.y}, {rect.width}, {rect.height}) from a {texture.width}x{texture.height} texture.");
                return null;
            }
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_PivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit <= 0f ? 100f : pixelsPerUnit,
                name = ""
            };
        }

        public Texture2D texture => m_Texture;

        public Rect rect => m_Rect;

        public Rect textureRect => m_Rect;

        // In pixels from the rectangle's bottom-left corner.
        public Vector2 pivot => m_PivotPixels;

        // Local-space bounds of the quad that the sprite draws.
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(m_Rect.width, m_Rect.height) / m_PixelsPerUnit;
                Vector2 center = (new Vector2(m_Rect.width, m_Rect.height) * 0.5f - m_PivotPixels) / m_PixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
    }
}
