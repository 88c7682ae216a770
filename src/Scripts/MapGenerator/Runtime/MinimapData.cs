/*
 * Builds a minimap texture of the current level and reveals it bit by bit. Generate must run
 * first, either from Awake when flagged or from a caller. It turns the kept ground and wall
 * colliders into a grid of pixel infos sized to the level's XZ extent. Until it runs, Update does
 * nothing and the texture is null. Each reveal pass in Update paints the cells around every hero
 * with an alpha based on distance, and also records the rooms heroes stand in. Pixel writes stay
 * on the CPU until RefreshRealTexture applies them, and InitializeImageWithData shows the texture
 * on a UI Image as a sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;

namespace MapGenerator
{
    public class MinimapData : MonoBehaviour
    {
        /// <summary>
        /// When true, Awake calls Generate at once; otherwise a caller must call it.
        /// </summary>
        [SerializeField] private bool _generateAtAwake = false;

        /// <summary>
        /// Texture pixels per world unit on each axis; a 40-unit level at 4 gives a 160×160
        /// texture.
        /// </summary>
        [Tooltip("If you want to have more details on walls and other tracked stuff.")]
        [SerializeField] private int _pixelPerUnit = 4;

        /// <summary>
        /// Heroes reveal cells whose distance is at most this many world units; partly seen cells
        /// fade out linearly toward this edge.
        /// </summary>
        [SerializeField] private float _seeRadius = 7;
        /// <summary>
        /// Cells within this distance are treated as distance 0 and drawn fully opaque.
        /// </summary>
        [Tooltip("Fully seen radius.")]
        [SerializeField] private float _seeCloseRadius = 3;
        /// <summary>
        /// Reveal passes per second: at 1 Update scans once a second, at 2 every half second, and
        /// at 0 the threshold 1/0 becomes infinity so no pass runs.
        /// </summary>
        [SerializeField] private float _refreshRate = 1;

        /// <summary>
        /// One entry per texture pixel: the strongest collider kind that covered it (wall over
        /// ground) and its room kind.
        /// </summary>
        private Grid2D<PixelInfo> _pixelsInfos;
        private Texture2D _realMapTexture = null;

        /// <summary>
        /// One float per world cell: the smallest hero distance seen so far, starting at 99999 for
        /// never seen.
        /// </summary>
        private Grid2D<float> _cellDistancesSeen = null;
        /// <summary>
        /// Seconds since the last reveal pass.
        /// </summary>
        private float _time = 0;

        /// <summary>
        /// Side of the square level extent in world units, rounded up.
        /// </summary>
        private Vector2Int _worldUnitSize;
        public Vector2Int WorldUnitSize 
        { 
            get
            {
                return _worldUnitSize;
            }
        }

        /// <summary>
        /// Whole-unit shift from world XZ to grid coordinates, the floor of minus the level
        /// minimum; multiply it by _pixelPerUnit to get pixels.
        /// </summary>
        private Vector2Int _woldToTextureOffset;
        public Vector2Int WoldToTextureOffset 
        { 
            get
            {
                return _woldToTextureOffset;
            }
        }

        /// <summary>
        /// Rooms heroes have stood in, each listed once, in first-visit order.
        /// </summary>
        private List<Transform> _seenRooms;
        public IReadOnlyList<Transform> SeenRooms
        { 
            get
            {
                return _seenRooms;
            }
        }

        private static readonly ProfilerMarker _realUpdateMarker = new("MapGenerator.MinimapData.UpdateData");
        private static readonly ProfilerMarker _applyTextureMarker = new("MapGenerator.MinimapData.ApplyTexture");

        private void Log(string log)
        {
            Debug.Log("(MINIMAP_DATA) " + log);
        }

        private void Awake()
        {
            _seenRooms = new List<Transform>();

            if (_generateAtAwake)
                Generate();
        }

        private void OnDestroy()
        {
            GameObjectFactory.Destroy(_realMapTexture, 0f, false);
        }

        /// <summary>
        /// Keeps ground and wall colliders, and camera-hideable ones only when their parent
        /// RoomEntry links a hidden room; those are later drawn as walls, since only the ground
        /// layer becomes ground.
        /// </summary>
        private bool ShouldKeepCollider(Collider collider)
        {
            GameObject go = collider.gameObject;

            if (go.layer == Globals.GroundLayer)
                return true;

            if (go.layer == Globals.WallLayer)
                return true;

            if (go.layer == Globals.CameraWallHideableLayer)
            {
                RoomEntry entry = go.GetComponentInParent<RoomEntry>();

                if (entry && entry.LinkedHiddenRoom)
                    return true;
            }

            return false;
        }

        public void Generate()
        {
            Collider[] colliders;
            // With a 2D generator, only its active child colliders count; otherwise every active
            // collider in the scene is scanned.
            if (Globals.Instance.CurrentLevel.Generator2D)
                colliders = Globals.Instance.CurrentLevel.Generator2D.GetComponentsInChildren<Collider>(false);
            else
                colliders = UnityEngine.Object.FindObjectsOfType<Collider>(false);

            // Colliders under a HiddenRoom are dropped after the layer filter.
            colliders = colliders
                .Where(ShouldKeepCollider)
                .Where((g) => !g.GetComponentInParent<HiddenRoom>()) // Can't keep trace of walls that persiste
            .ToArray();

            Log($"Found {colliders.Count()} colliders (wall and ground)");

            // LINQ Min and Max throw on an empty array, so at least one collider must get through
            // the filters.
            float minx = colliders.Min((g) => g.bounds.min.x);
            float minz = colliders.Min((g) => g.bounds.min.z);
            float maxx = colliders.Max((g) => g.bounds.max.x);
            float maxz = colliders.Max((g) => g.bounds.max.z);
            float width = maxx - minx;
            float height = maxz - minz;
            // The texture is square and sized by the larger extent: 30 by 42 units gives 42, which
            // is 168×168 pixels at 4 per unit.
            float size = Mathf.Max(width, height);

            int sizeInt = Mathf.CeilToInt(size);
            _worldUnitSize = new Vector2Int(sizeInt, sizeInt);
            Vector2Int textureSize = WorldUnitSize * _pixelPerUnit;

            // Example: a minimum x of -10.3 gives floor(10.3) = 10, so world x -10 lands on cell 0
            // and pixel 0.
            _woldToTextureOffset = new Vector2Int(Mathf.FloorToInt(-minx), Mathf.FloorToInt(-minz));
            Log($"({base.name}) Computed size: {textureSize}. Offset: {WoldToTextureOffset}. (min: {minx}, {minz}, max: {maxx}, {maxz})");

            _pixelsInfos = new Grid2D<PixelInfo>(textureSize, Vector2Int.zero);

            _realMapTexture = Texture2DUtils.CreateNoBlurWithResizeTexture(textureSize);
            // The seen-distance grid uses the real width and height, one cell per world unit; each
            // is at most sizeInt, so every in-bounds cell maps inside the pixel grid.
            _cellDistancesSeen = new Grid2D<float>(new(Mathf.CeilToInt(width), Mathf.CeilToInt(height)), Vector2Int.zero);
            // 99999 is larger than any see radius, so the first hero distance always replaces it.
            _cellDistancesSeen.FillWithValue(99999);

            // Fully transparent, so unseen and empty areas show nothing.
            Color mapColor = new(0, 0, 0, 0);
            Texture2DUtils.ClearWithColor(_realMapTexture, mapColor);

            foreach (Collider collider in colliders)
            {
                // Anything not on the ground layer, camera-hideable colliders included, becomes a
                // wall pixel.
                PixelType pixelType = collider.gameObject.layer == Globals.GroundLayer ? PixelType.Ground : PixelType.Wall;
                RoomType roomType = RoomType.Room;
                RoomInfo roomInfo = collider.GetComponentInParent<RoomInfo>();

                // Checks run in order: no RoomInfo or a small room means hallway, then boss, then
                // objective, then chest only when the tag matches and the chest room is unlocked;
                // anything else stays a plain room.
                if (!roomInfo || roomInfo.IsSmallRoom)
                    roomType = RoomType.Hallway;
                else if (collider.GetComponentInParent<BossRoom>())
                    roomType = RoomType.Boss;
                else if (collider.GetComponentInParent<ObjectiveRooms.ObjectiveRoom>())
                    roomType = RoomType.Objective;
                else if (roomInfo.tag == "Chest Room" && SavedInfo.Instance.DungeonChestRoomUnlocked)
                    roomType = RoomType.Chest;

                // Update minimap
                for (int x = Mathf.FloorToInt(collider.bounds.min.x * _pixelPerUnit); x <= Mathf.CeilToInt(collider.bounds.max.x * _pixelPerUnit); x++)
                {
                    // Both ends are included and rounded outward, so a collider from x 1.0 to 2.0
                    // at 4 per unit covers pixel columns 4 to 8 before the offset.
                    for (int y = Mathf.FloorToInt(collider.bounds.min.z * _pixelPerUnit); y <= Mathf.CeilToInt(collider.bounds.max.z * _pixelPerUnit); y++)
                    {
                        // A wall at x -10 with offset 10 and 4 pixels per unit gives -40 + 40, so
                        // it lands on pixel column 0.
                        Vector2Int gridPoint = WoldToTextureOffset * _pixelPerUnit + new Vector2Int(x, y);

                        // Colliders may be bigger than the texture (walls)
                        if (_pixelsInfos.InBounds(gridPoint))
                        {
                            PixelInfo pixelInfo = _pixelsInfos[gridPoint];
                            PixelInfo newPixelInfo = new()
                            {
                                PixelType = pixelType,
                                RoomType = roomType,
                            };

                            // Walls beat ground and ground beats empty, following the enum order;
                            // on a tie the first collider written keeps the pixel and its room
                            // kind.
                            if (newPixelInfo.IsBetterThan(pixelInfo))
                                _pixelsInfos[gridPoint] = newPixelInfo;
                        }
                    }
                }
            }

            // Update stays idle until this flag is set.
            _generated = true;
        }

        /// <summary>
        /// Paints the _pixelPerUnit square block of one world cell; cell (2, 3) at 4 per unit with
        /// zero offset covers pixels x 8 to 11 and y 12 to 15. Pixels that no collider covered are
        /// left alone, so empty space stays transparent. Indices are not checked here; Update
        /// checks the cell against _cellDistancesSeen before calling.
        /// </summary>
        private void UpdatePixelsOnCell(Vector3 heroPos, int xCell, int yCell, float alpha)
        {
            for (int sousX = 0; sousX < _pixelPerUnit; sousX++)
            {
                for (int sousY = 0; sousY < _pixelPerUnit; sousY++)
                {
                    int x = xCell * _pixelPerUnit + sousX;
                    int y = yCell * _pixelPerUnit + sousY;

                    Vector2Int point = new Vector2Int(x, y) + WoldToTextureOffset * _pixelPerUnit;

                    PixelInfo pixelInfo = _pixelsInfos[point];

                    if (pixelInfo.ShouldBeDisplay())
                    {
                        Color color = pixelInfo.GetColor();
                        // The pixel keeps its colour and takes the alpha passed in by the caller.
                        _realMapTexture.SetPixel(point.x, point.y, color.CloneWithAlpha(alpha));
                    }
                }
            }
        }

        private void Update()
        {
            // Before Generate there are no grids to update.
            if (!_generated)
                return;

            _time += Time.deltaTime;

            // Resetting to zero drops any time past the threshold, so late passes never run back
            // to back to catch up.
            if (_time > 1 / _refreshRate)
            {
                using var profilerScope = _realUpdateMarker.Auto();

                _time = 0;

                // Update
                foreach (Hero hero in Globals.Instance.GetAllHeroes())
                {                
                    // Scans the square of integer cells around the hero, with the upper end
                    // excluded; the radius test below trims its corners.
                    for (int gridX = Mathf.FloorToInt(hero.transform.position.x - _seeRadius); gridX < Mathf.CeilToInt(hero.transform.position.x + _seeRadius); gridX++)
                    {
                        for (int gridY = Mathf.FloorToInt(hero.transform.position.z - _seeRadius); gridY < Mathf.CeilToInt(hero.transform.position.z + _seeRadius); gridY++)
                        {
                            Vector2Int pos = new(gridX, gridY);
                            Vector2Int texturePos = pos + WoldToTextureOffset;

                            if (_cellDistancesSeen.InBounds(texturePos))
                            {
                                // Distance in the XZ plane from the hero to the cell's integer
                                // corner, not to its centre.
                                float towards = ((hero.transform.position.WithY(0) - pos.ToVector3WithY(0))).magnitude;

                                if (towards <= _seeRadius)
                                {
                                    float previous = _cellDistancesSeen[texturePos];

                                    // Only a closer sighting rewrites a cell, so revealed cells
                                    // never fade back.
                                    if (towards < previous)
                                    {
                                        if (towards <= _seeCloseRadius)
                                            towards = 0;

                                        _cellDistancesSeen[texturePos] = towards;
                                        // Example with radius 7 and close radius 3: a distance of
                                        // 5.6 gives alpha 0.8 and opacity 0.2, while a distance of
                                        // 2 becomes 0 and draws fully opaque.
                                        float alpha = towards / _seeRadius;

                                        UpdatePixelsOnCell(hero.transform.position, gridX, gridY, 1 - alpha);
                                    }
                                }
                            }
                        }
                    }
                    
                    // Runs every pass even when no cell changed, so a room joins the list as soon
                    // as a hero stands in it.
                    Transform roomTransform = Globals.Instance.GetRoomTransformAtPosition(hero.transform.position);
                    if (roomTransform != null && !_seenRooms.Contains(roomTransform))
                        _seenRooms.Add(roomTransform);
                }
            }
        }

        /// <summary>
        /// Ordered by strength, because IsBetterThan compares these values as numbers.
        /// </summary>
        private enum PixelType
        {
            None,
            Ground,
            Wall
        }

        private enum RoomType
        {
            None,
            Hallway,
            Room,
            Boss,
            Objective,
            Chest
        }

        private struct PixelInfo
        {
            public PixelType PixelType;

            public RoomType RoomType;

            /// <summary>
            /// Throws for None; pixels only get here after passing ShouldBeDisplay, and every
            /// displayed pixel got a room kind from Generate, which never assigns None.
            /// </summary>
            public Color GetRoomTypeColor()
            {
                switch (RoomType)
                {
                    case RoomType.Hallway:
                        return new Color(0.75f, 0.75f, 0.75f);
                    case RoomType.Room:
                        return Color.white;
                    case RoomType.Boss:
                        return Color.red;
                    case RoomType.Objective:
                        return Color.yellow;
                    case RoomType.Chest:
                        return Color.green;
                    case RoomType.None:
                    default:
                        throw new NotImplementedEnumException(RoomType);
                }
            }

            public Color GetColor()
            {
                // Ground goes through Multiply(0.5f) while walls keep the plain room colour.
                Color color = GetRoomTypeColor();

                if (PixelType == PixelType.Ground)
                    return color.Multiply(0.5f);

                return color;
            }

            /// <summary>
            /// Only the pixel type decides; the room kind plays no part.
            /// </summary>
            public bool IsBetterThan(PixelInfo other)
            {
                return PixelType > other.PixelType;
            }

            public bool ShouldBeDisplay()
            {
                return PixelType != PixelType.None;
            }
        }

        private bool _generated = false;
        /// <summary>
        /// Built from the texture on first use, then reused.
        /// </summary>
        private Sprite _sprite = null;

        /// <summary>
        /// Needs Generate to have run, since the sprite is built from _realMapTexture.
        /// </summary>
        public void InitializeImageWithData(Image image)
        {
            if (_sprite == null)
                _sprite = SpriteUtils.CreateSpriteFromTexture(_realMapTexture, SpriteUtils.PivotType.Center);

            image.sprite = _sprite;
            image.preserveAspect = false;
        }

        /// <summary>
        /// Uploads the pending SetPixel writes from Update to the GPU; until this runs, new reveals
        /// don't show.
        /// </summary>
        public void RefreshRealTexture()
        {
            using var profilerScope = _applyTextureMarker.Auto();
            _realMapTexture.Apply();
        }

        /// <summary>
        /// Turning the component off stops Unity from calling Update, which freezes reveals and
        /// room tracking.
        /// </summary>
        public void DisableMinimapUpdate()
        {
            enabled = false;
        }

        public void EnableMinimapUpdate()
        {
            enabled = true;
        }
    }

}
