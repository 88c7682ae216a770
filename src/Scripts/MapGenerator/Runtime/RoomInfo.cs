/*
 * Describes one generated room. It owns the trigger box that covers the room and lists its
 * linkable entries, walls and ground pieces. When a hero detector is assigned, an activer is
 * applied as the first hero enters and reverted once all heroes have left.
 * TranslateOnCenterThenRotate is the placement step: it shifts the children so the centre of the
 * ground bounds sits on the pivot, rotates the room, updates entry directions and refits the box
 * collider.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MapGenerator
{
    public class RoomInfo : MonoBehaviour
    {
        /// <summary>
        /// MinimapData draws rooms with this flag as hallways.
        /// </summary>
        public bool IsSmallRoom;

        [SerializeField] private BoxCollider _boxCollider;
        [SerializeField] private HeroDetector _heroDetector;

        [SerializeField, Tooltip("Only work if hero detector defined")] GameObjectsActiver _onOneHeroInRoom;

        /// <summary>
        /// Children listed here are left out of ComputeBounds.
        /// </summary>
        [SerializeField] List<GameObject> _toIgnoreWhenComputeCollider;

        /// <summary>
        /// Without a detector the activer is never triggered, hence the warning when it has
        /// content.
        /// </summary>
        private void Awake()
        {
            if (_heroDetector)
            {
                _heroDetector.OnOneHeroIn += OnOneHeroIn;
                _heroDetector.OnAllHeroesOut += OnAllHeroOut;
            }

            else if (_onOneHeroInRoom != null && !_onOneHeroInRoom.IsEmpty())
                Debug.LogWarning($"({name}) GameObject activer without hero detector: won't be activated.");
        }

        private void OnOneHeroIn()
        {
            if (_onOneHeroInRoom != null)
                _onOneHeroInRoom.Apply();
        }

        private void OnAllHeroOut()
        {
            if (_onOneHeroInRoom != null)
                _onOneHeroInRoom.Revert();
        }

        /// <summary>
        /// Removes the handlers added in Awake.
        /// </summary>
        private void Destroy()
        {
            if (_heroDetector)
            {
                _heroDetector.OnOneHeroIn -= OnOneHeroIn;
                _heroDetector.OnAllHeroesOut -= OnAllHeroOut;
            }
        }

        /// <summary>
        /// Cached; falls back to a BoxCollider already on the object, then to a new trigger one, so
        /// it never returns null.
        /// </summary>
        public BoxCollider GetBoxCollider()
        {
            if (!_boxCollider)
                _boxCollider = GetComponent<BoxCollider>();

            if (!_boxCollider)
            {
                _boxCollider = gameObject.AddComponent<BoxCollider>();
                _boxCollider.isTrigger = true;
            }

            return _boxCollider;
        }

        public void ComputeBoxCollider()
        {
            BoxColliderUtils.SetToEncapsulateBounds(GetBoxCollider(), ComputeBounds());
        }

        /// <summary>
        /// Entries with UsedByGeneratorToLinkRoom turned off are left out, and ThrowIfNoRoomEntry
        /// counts through here.
        /// </summary>
        public IEnumerable<RoomEntry> GetEntries()
        {
            return transform
                .GetComponentsInChildren<RoomEntry>()
                .Where(re => re.UsedByGeneratorToLinkRoom);
        }

        public IEnumerable<WallInfo> GetWalls()
        {
            return transform
                .GetComponentsInChildren<WallInfo>();
        }

        public IEnumerable<GameObject> GetGrounds(bool includeInactive = false)
        {
            return transform.GetChildrenRecursively(includeInactive)
                .Where(c => c.gameObject.layer == Globals.GroundLayer)
                .Select(c => c.gameObject);
        }

        public List<Vector2Int> GetGroundsMapPositions(bool includeInactive = false)
        {
            // Each ground piece needs a Collider; the centre of its bounds becomes a grid XZ
            // position through ToFloorVector2IntXZ.
            return GetGrounds(includeInactive).Select(g => g.GetComponent<Collider>().bounds.center.ToFloorVector2IntXZ()).ToList();
        }

        public Bounds ComputeBounds()
        {
            System.Func<Collider, bool> filterChildren = null;
            if (_toIgnoreWhenComputeCollider != null && _toIgnoreWhenComputeCollider.Any())
                filterChildren = (c) => !_toIgnoreWhenComputeCollider.Contains(c.gameObject);

            return BoundsUtils.ComputeEncapsulateChildrenBounds(gameObject, false, true, filterChildren);
        }

        public Bounds GetBounds()
        {
            return GetBoxCollider().bounds;
        }

        /// <summary>
        /// Rounds the min and max XZ to integers: min (-2.4, -3.6) and max (4.2, 3.1) give a rect
        /// at (-2, -4) of size 6 by 7.
        /// </summary>
        public RectInt GetAxisAllignedGroundBounds(bool useRoomCollider = true)
        {
            Bounds bounds = useRoomCollider ? GetBounds() : ComputeBounds();

            Vector2Int pos = bounds.min.ToRoundVector2IntXZ();
            Vector2Int size = bounds.max.ToRoundVector2IntXZ() - pos;

            return new RectInt(pos.x, pos.y, size.x, size.y);
        }

        /// <summary>
        /// Moves every child, inactive ones too, while the room's own transform stays where it is.
        /// </summary>
        private void TranslateChildren(Vector3 offsetVector)
        {
            foreach (Transform childTransform in transform.GetChildren(true))
            {
                childTransform.transform.position += offsetVector;
            }
        }

        private void RotateEntries(GridAllignedAngle angle)
        {
            foreach (RoomEntry t in GetEntries())
            {
                t.Rotate(angle);
            }
        }

        public void TranslateOnCenterThenRotate(GridAllignedAngle gridAllignedAngle)
        {
            // So collider of the room is still based on 0.
            List<Collider> allColliders = GetComponentsInChildren<Collider>().Where(c => c.enabled).ToList(); 
            // Only colliders that were enabled on entry get switched off and later back on; ones
            // already off stay off.
            foreach (Collider collider in allColliders)
            {
                collider.enabled = false;
            }

            // Move in 0;
            RectInt currentAxisAllignedGroundBounds = GetAxisAllignedGroundBounds(false); // We must ignore hallways.
            // Rounds the offset up; a ground centre at (3.5, 2) with the pivot at (0, 0) gives (4,
            // 2), so the children move by (-4, 0, -2).
            Vector2Int dist = (currentAxisAllignedGroundBounds.center - transform.position.ToVector2XZ()).ToCeilVector2Int(); // Sometimes bounds centers are in .5
            Debug.Log($"{gameObject.name}: Computed bounds: {currentAxisAllignedGroundBounds}. Bounds center: {currentAxisAllignedGroundBounds.center}. Curret center {transform.position.ToVector2XZ()} => Offset: {dist}");

            TranslateChildren(-dist.ToVector3WithY(0));

            // roate on center position.
            transform.Rotate(new Vector3(0, gridAllignedAngle.GetAngle(), 0), Space.World);

            // Entry directions follow the rotation, so OpenToDirection matches the turned
            // geometry.
            RotateEntries(gridAllignedAngle);

            foreach (Collider collider in allColliders)
            {
                collider.enabled = true;
            }

            // Pushes the moved transforms to the physics engine so collider bounds are up to date
            // before the box collider is refitted.
            Physics.SyncTransforms();
            ComputeBoxCollider();
        }

        /// <summary>
        /// Throws when the room has no entry flagged for generator linking.
        /// </summary>
        public void ThrowIfNoRoomEntry()
        {
            if (GetEntries().Count() == 0)
                throw new System.Exception("No entry on room " + name);
        }
    }
}
