/*
 * Controls one doorway of a room by switching between an open set and a closed set of objects and
 * colliders. It also exposes the direction it faces and world points derived from its colliders.
 * Awake applies any start state that was set up, and can hold back a close until the level reports
 * that generation has finished. Open and Close either destroy or just hide the other state's
 * objects; this depends on _destroyWhenChangeState and the call's flag. The two methods also drive
 * OnCloseActiver in opposite directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MapGenerator
{
    public class RoomEntry : MonoBehaviour
    {
        // Center based on bounds
        // if false use:
        // FakeCenterBoundPos
        [SerializeField] public bool UseBoundsCenterPosForCenter = true;
        
        /// <summary>
        /// Turned along with the room by Rotate, so it keeps matching the rotated layout.
        /// </summary>
        [SerializeField] public Direction OpenToDirection;

        [SerializeField] public GameObject[] OpenObjects;
        [SerializeField] public GameObject[] CloseObjects;

        /// <summary>
        /// Enabled while the entry is closed; Open destroys or disables them, and Unity's bool
        /// check makes both loops skip entries already destroyed.
        /// </summary>
        [SerializeField] public Collider[] ClosedColliders;

        // In case of pair, we so a little in the wrong to help detect the other.
        [SerializeField] public RoomEntry LinkedTo = null;

        /// <summary>
        /// Local-space point, turned into world space through the transform when used.
        /// </summary>
        [SerializeField, Tooltip("In case we have no collider, or if the collider is bad")] public Vector3 FakeCenterBoundPos;

        /// <summary>
        /// When true, a default Open or Close destroys the other state's objects, so the entry
        /// can't be switched back.
        /// </summary>
        [SerializeField, Tooltip("In case you want to be able to close or open again later.")] private bool _destroyWhenChangeState = true;
        [SerializeField, Tooltip("If you don't want that to be parsed by the generator.")] private bool _usedByGeneratorToLinkRoom = true;
        /// <summary>
        /// Only read in Awake and OnLevelGenerated: with a current level the close waits for
        /// OnLevelGenerated, otherwise it happens at once.
        /// </summary>
        [SerializeField, Tooltip("Usefull if, usedByGeneratorToLinkRoom is set to false and you want the navmesh to no being computed with that door closed.")] public bool _closeAtLevelGenerationEnd = false;

        /// <summary>
        /// State at runtime; stays None until Open or Close is first called.
        /// </summary>
        [NonSerialized] private State _state = State.None;
        [SerializeField] private State _awakeState = State.None;

        [Tooltip("Usefull if you want to change the room layout if the door is close. Like not showing an hallway. Or show something special in front of the door.")]
        [SerializeField] public GameObjectsActiver OnCloseActiver;

        public bool UsedByGeneratorToLinkRoom
        {
            get
            {
                return _usedByGeneratorToLinkRoom;
            }

            set
            {
                _usedByGeneratorToLinkRoom = value;
            }
        }

        /// <summary>
        /// Set from outside; MinimapData keeps this entry's camera-hideable colliders only when it
        /// is set.
        /// </summary>
        public HiddenRoom LinkedHiddenRoom
        {
            get;
            set;
        }

        public State DoorState
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// The order matters: the deferred or immediate close runs first, then _awakeState is
        /// applied. So with no current level, the close-at-end flag set and Open as the awake
        /// state, the entry ends up open.
        /// </summary>
        private void Awake()
        {
            if (_closeAtLevelGenerationEnd)
            {
                if (Globals.Instance.CurrentLevel)
                    Globals.Instance.CurrentLevel.OnLevelGenerated += OnLevelGenerated;
                else
                    Close();
            }

            if (_awakeState == State.Open)
                Open();
            else if (_awakeState == State.Close)
                Close();
        }

        /// <summary>
        /// Removes the handler added in Awake, under the same conditions.
        /// </summary>
        private void OnDestroy()
        {
            if (_closeAtLevelGenerationEnd && Globals.Instance.CurrentLevel)
                Globals.Instance.CurrentLevel.OnLevelGenerated -= OnLevelGenerated;
        }

        private void OnLevelGenerated()
        {
            if (_closeAtLevelGenerationEnd)
                Close();
        }

        public enum State
        {
            None,
            Close,
            Open
        }

        private void Destroy(IEnumerable<GameObject> gameObjects)
        {
            foreach(GameObject go in gameObjects)
            {
                GameObjectFactory.Destroy(go, 0f, true);
            }
        }

        private void DestroyColliders(IEnumerable<Collider> colliders)
        {
            foreach (Collider collider in colliders)
            {
                if (collider)
                    GameObjectFactory.Destroy(collider, 0f, true);
            }
        }

        private void SetActive(IEnumerable<GameObject> gameObjects, bool active)
        {
            foreach (GameObject go in gameObjects)
            {
                go.SetActive(active);
            }
        }

        private void SetEnableCollider(IEnumerable<Collider> colliders, bool enabled)
        {
            foreach (Collider collider in colliders)
            {
                if (collider)
                    collider.enabled = enabled;
            }
        }

        public bool IsOpenOrClose()
        {
            return _state != State.None;
        }

        /// <summary>
        /// Destroys only when both the caller's flag and _destroyWhenChangeState allow it;
        /// otherwise the closed objects are hidden and their colliders disabled, so a later Close
        /// can bring them back.
        /// </summary>
        public void Open(bool destroyCloseObjects = true, bool revertOnCloseActivers = true)
        {
            _state = State.Open;

            if (destroyCloseObjects && _destroyWhenChangeState)
            {
                Destroy(CloseObjects);
                DestroyColliders(ClosedColliders);
            }
            else
            {
                SetActive(CloseObjects, false);
                SetEnableCollider(ClosedColliders, false);
            }

            SetActive(OpenObjects, true);

            // Undoes what Close applied through OnCloseActiver.
            if (revertOnCloseActivers && OnCloseActiver != null)
                OnCloseActiver.Revert();
        }

        /// <summary>
        /// Same as Open in reverse, except that ClosedColliders are always enabled, whatever the
        /// flags.
        /// </summary>
        public void Close(bool destroyOpenObjects = true, bool applyOnCloseActivers = true)
        {
            _state = State.Close;

            if (destroyOpenObjects && _destroyWhenChangeState)
                Destroy(OpenObjects);
            else
                SetActive(OpenObjects, false);

            SetActive(CloseObjects, true);
            SetEnableCollider(ClosedColliders, true);

            if (applyOnCloseActivers && OnCloseActiver != null)
                OnCloseActiver.Apply();
        }

        public void Rotate(GridAllignedAngle angle)
        {
            OpenToDirection = OpenToDirection.GetRotatedDirection(angle);
        }

        public string GetGeneratorDebugString()
        {
            return $"({base.gameObject.name} - {base.transform.position} - {OpenToDirection})";
        }

        private Vector3 GetFakeCenterBoundPos()
        {
            return base.transform.TransformPoint(FakeCenterBoundPos);
        }

        /// <summary>
        /// With the flag off, or when no active child collider exists (which also logs a warning),
        /// returns FakeCenterBoundPos in world space; otherwise returns the centre of the union of
        /// all active child collider bounds.
        /// </summary>
        public Vector3 GetBoundsCenterPosition()
        {
            if (!UseBoundsCenterPosForCenter)
                return GetFakeCenterBoundPos();

            IEnumerable<Collider> colliders = GetComponentsInChildren<Collider>(false);      

            if (!colliders.Any())
            {
                // The state in the message comes from whether the first close object is active in
                // the hierarchy.
                Debug.LogWarning($"No colliders on {gameObject.name}. Think about using FakeCenterBoundPos and uncheck UseBoundsCenterPosForCenter. State {(CloseObjects.Any() && CloseObjects.First().activeInHierarchy ? "Close" : "Open")}.");
                return GetFakeCenterBoundPos();
            }

            // Starts from the first collider's bounds and grows them with the rest, since a
            // default Bounds would pull in the origin.
            Bounds bounds = colliders.First().bounds;
            foreach (Collider collider in GetComponentsInChildren<Collider>().Skip(1))
            {
                bounds.Encapsulate(collider.bounds);
            }

            return bounds.center;
        }

        /// <summary>
        /// Steps a quarter of the direction vector from the XZ centre; a centre at (3.5, 2) facing
        /// (1, 0) gives (3.75, 2).
        /// </summary>
        public Vector2 GetFowardGroundPosition()
        {
            Vector2Int vector = OpenToDirection.GetDirectionVectorInt();
            return GetBoundsCenterPosition().ToVector2XZ() + vector.Multiply(0.25f);
        }

        /// <summary>
        /// Same point turned into integer grid coordinates through ToFloorVector2Int.
        /// </summary>
        public Vector2Int GetFowardGroundPositionInt()
        {
            return GetFowardGroundPosition().ToFloorVector2Int();
        }

        /// <summary>
        /// Editor markers: the real centre in blue, the forward grid point in red, and the bounds
        /// centre in green or cyan depending on the flag, with a yellow line to the forward point.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue.CloneWithAlpha(0.5f);
            Gizmos.DrawCube(GetRealWorldCenterPosition(), Vector3.one * 0.1f);

            // Exceptions from the position lookups are caught and ignored, leaving the later
            // gizmos undrawn.
            try
            {
                Vector2Int gridPos = GetFowardGroundPositionInt();
                Gizmos.color = Color.red.CloneWithAlpha(0.25f);
                Gizmos.DrawSphere(gridPos.ToVector3WithY(transform.position.y), 0.1f);
                
                Vector3 centerPos = GetBoundsCenterPosition();
                Vector3 closestNavmeshPos = GetFowardGroundPosition().ToVector3WithY(centerPos.y);
                Gizmos.color = Color.yellow.CloneWithAlpha(0.25f);
                Gizmos.DrawLine(centerPos, closestNavmeshPos);
                Gizmos.DrawCube(closestNavmeshPos, Vector3.one * 0.1f);

                Gizmos.color = (UseBoundsCenterPosForCenter ? Color.green : Color.cyan).CloneWithAlpha(0.25f);
                Gizmos.DrawCube(centerPos, Vector3.one * 0.1f);
            }
            catch (Exception)
            {
                  
            }
        }

        /// <summary>
        /// The point half a unit along the entry's local negative x axis, in world space.
        /// </summary>
        public Vector3 GetRealWorldCenterPosition()
        {
            return transform.TransformPoint(new Vector3(-0.5f, 0, 0));
        }
    }
}
