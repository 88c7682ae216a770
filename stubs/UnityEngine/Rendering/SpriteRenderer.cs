// Stand-in for UnityEngine.SpriteRenderer (Unity engine): the sprite and tint it draws with, and the size that makes.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        // The drawn size: the sprite's own size (simple draw mode).
        public Vector2 size => sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero;

        internal override Bounds? LocalBounds() => sprite != null ? sprite.bounds : (Bounds?)null;
    }
}
