using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameRecorders
{
    /// <summary>
    /// Is usually added to a GameObject that is the parent of other TrackMyStates<br />
    /// If not, it will actually skip looking for children (so children will be log a warning that no parent was found), 
    /// because in actual game we don't know if the child object will still be alive at ReplayTime
    /// </summary>
    [DisallowMultipleComponent]
    public class ParentTracker : TrackMyStates
    {
        [SerializeField, Tooltip("Optimisation to not recompute children ever if we know they won't change.")]
        private bool _computeWhenRecord = true;

        public bool ComputeWhenRecord => _computeWhenRecord;

        [SerializeField, ReadOnlyField] private List<TrackMyStates> _childrenToTrack;

        [SerializeField, ReadOnlyField] private List<ParentTracker> _childrenParentTracker;


        protected override void Initialize()
        {
            base.Initialize();
            // Without per-record computation, children's parent ids are set once here from the
            // serialized list.
            if (!ComputeWhenRecord) // If compute, the update of the id will be done when we get the id (each recorder start)
            {
                if (!_childrenToTrack.Any())
                {
                    Debug.LogWarning($"({gameObject.name}) Not computing child when record but no child ?");
                }
                SetChildrenParentTrackId();
            }
        }

        /// <summary>
        /// Maybe each record mean that we would have to re-calculate the track ids
        /// </summary>
        internal override void SetTrackId(int trackId)
        {
            // Every new id is pushed to the children so their ParentTrackId matches this tracker.
            base.SetTrackId(trackId);
            // Each record, mean we want it to be recomputed each time maybe
            SetChildrenParentTrackId();
        }

        /// <summary>
        /// Should only be called at initialize or when IDs are refreshed
        /// </summary>
        private void SetChildrenParentTrackId()
        {
            foreach (var child in _childrenToTrack)
            {
                // Destroyed children compare false in Unity and are skipped.
                if (!child)
                {
                    Debug.LogWarning($"Dead child?");
                    continue;
                }
                child.SetParentTrackId(GetTrackId());
            }
        }
        /// <remarks>
        /// The parameter isRoot is useful to allow the PArentTracker to be on the root object directly
        /// </remarks>
        private static IEnumerable<TrackMyStates> GetTrackMyStatesFor(GameObject gameObject, bool isRoot = false)
        {
            // A nested ParentTracker is still returned by its parent's loop, but the search does
            // not enter it, so its children belong to it alone.
            if (!isRoot && gameObject.GetComponent<ParentTracker>()) // We are a parent tracker
            {
                yield break;
            }

            // We take childs
            var childs = gameObject.transform.GetChildren(includeInactive: true);

            // An inactive child without TrackIfInactiveAtAwake is skipped together with its whole
            // subtree, since the continue also skips the recursion.
            foreach (var child in childs)
            {
                // If TrackMyStates
                if (child.gameObject.TryGetComponent<TrackMyStates>(out var trackMyStates))
                {
                    // Not track if desactivated and not wanting to track
                    if (!child.gameObject.activeSelf && !trackMyStates.TrackIfInactiveAtAwake)
                        continue;

                    yield return trackMyStates;
                }

                // Recursive call
                foreach (var t in GetTrackMyStatesFor(child.gameObject))
                    yield return t;
            }
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it only empties
        /// both lists.
        /// </summary>
        public void Reset()
        {
            _childrenToTrack = new List<TrackMyStates>();
            _childrenParentTracker = new List<ParentTracker>();
        }

        /// <summary>
        /// Set children at runtime. Should be the same thing than Reset in Editor
        /// </summary>
        /// <param name="recursiveUpdate"></param>
        public void UpdateChildren(bool recursiveUpdate = false)
        {
            // isRoot keeps this tracker's own component from stopping the search at the start.
            _childrenToTrack = GetTrackMyStatesFor(gameObject, true).ToList();
            _childrenParentTracker = _childrenToTrack.OfType<ParentTracker>().ToList();

            if (recursiveUpdate)
            {
                // Nested trackers rebuild their own lists when a recursive update is asked for.
                foreach (var c in _childrenParentTracker)
                {
                    c.UpdateChildren(true);
                }
            }

            SetChildrenParentTrackId();
        }

        public IEnumerable<TrackMyStates> GetChildrenToTrack()
            => _childrenToTrack;

        public TrackMyStates GetChildrenAt(int index)
        {
            // Invalid indices throw with the tracked children's names listed.
            if (index < 0 || index >= _childrenToTrack.Count())
                throw new InvalidOperationException($"({gameObject.name}) Child with index: {index} is not tracked. (index too big or too small). Only have child: <{string.Join(",", _childrenToTrack.Select(c => c.gameObject.name))}>.");

            return _childrenToTrack[index];
        }
        public IEnumerable<ParentTracker> GetChildrenParentTracker()
            => _childrenParentTracker;
    }
}
