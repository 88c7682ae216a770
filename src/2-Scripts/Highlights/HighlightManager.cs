/*
 * Listens to global game events while recording is started: damage, deaths, objective room results
 * and crown changes. It queues them as timestamped actions. Each frame it drops actions older than
 * the recorder's window. It then builds a candidate highlight covering that window and decides
 * whether to keep it, storing a clone of the recorder's current record with it. What is kept is
 * bounded by intersection rules, per-kind limits, _toKeepCount and priority and points. A recorder
 * must be set through SetGameRecorder before StartRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameRecorders;
using NaughtyAttributes;
using UnityEngine;

namespace Highlights
{
    public class HighlightManager : MonoBehaviour
    {
        /// <summary>
        /// Kept highlights, each holding its own cloned record; GetHighlights returns this list.
        /// </summary>
        List<Highlight> _keptHighlights;
        /// <summary>
        /// Actions are enqueued with Time.time as they happen, so the oldest is always at the
        /// front, which FrameCleanup relies on.
        /// </summary>
        Queue<HighlightAction> _lastHighlightsActions;
        Logger _logger;

        [SerializeField]
        int _toKeepCount = 5;

        [SerializeField]
        Logger.Level _logLevel = Logger.Level.Warning;

        /// <summary>
        /// The handlers are attached to static events and are detached in OnDestroy.
        /// </summary>
        void Awake()
        {
            Health.AllOnLastLifeRemoved += AllOnLastLifeRemoved;
            Health.AllOnLifeRemoved += AllOnLifeRemoved;
            ObjectiveRooms.ObjectiveRoom.AllOnSucceed += OnObjectiveRoomSucceed;
            ObjectiveRooms.ObjectiveRoom.AllOnFailed += OnObjectiveRoomFailed;
            Hero.AllOnCrownTaken += OnCrownChanged;
            Hero.AllOnCrownLost += OnCrownChanged;
            Reset();
            _logger = new Logger(_logLevel, "HighlightManager");
        }
        /// <summary>
        /// Clears queued and kept data, stops reacting to events, pauses the recorder and destroys
        /// its initial objects parent if there is one.
        /// </summary>
        public void Reset()
        {
            ResetKepActions();
            _started = false;
            if(_gameRecorder)
            {
                _gameRecorder.PauseRecord();
                if(_gameRecorder.InitialGameObjectsParent)
                {
                    GameObjectFactory.Destroy(_gameRecorder.InitialGameObjectsParent);
                }
            }
        }

        /// <summary>
        /// Replaces both collections with new instances, so a list returned earlier by
        /// GetHighlights keeps its old contents.
        /// </summary>
        public void ResetKepActions()
        {
            _lastHighlightsActions = new Queue<HighlightAction>();
            _keptHighlights = new List<Highlight>();
        }

        void OnDestroy()
        {
            Health.AllOnLastLifeRemoved -= AllOnLastLifeRemoved;
            Health.AllOnLifeRemoved -= AllOnLifeRemoved;
            ObjectiveRooms.ObjectiveRoom.AllOnSucceed -= OnObjectiveRoomSucceed;
            ObjectiveRooms.ObjectiveRoom.AllOnFailed -= OnObjectiveRoomFailed;
            Hero.AllOnCrownTaken -= OnCrownChanged;
            Hero.AllOnCrownLost -= OnCrownChanged;
        }

        bool ShouldIgnore(GameObject gameObject)
        {
            //Ignore destructible objects like pots.
            return gameObject.layer == Globals.DestructiblePropsLayer;
        }

        /// <summary>
        /// Every event handler returns early while not started, so events outside recording are
        /// dropped rather than queued.
        /// </summary>
        void AllOnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
        {
            if(!_started)
            {
                return;
            }
            if(health.IgnoreForStatsAndHighlights)
            {
                return;
            }
            if(ShouldIgnore(health.gameObject))
            {
                return;
            }

            // The damage is rounded to whole points, so 7.6 damage gives 8 points.
            int points = Mathf.RoundToInt(args.Amount);
            _logger.VeryVerbose($"Enqueue life removed {args.Amount}. {points} points. For go: {health.gameObject.name}");
            _lastHighlightsActions.Enqueue(new HighlightAction(HighlightKind.Damage, Time.time, points));
        }
        void AllOnLastLifeRemoved(Health health)
        {
            if(!_started)
            {
                return;
            }
            if(ShouldIgnore(health.gameObject))
            {
                return;
            }
            // A hero death becomes LastHeroKilled when no alive heroes remain, and HeroKilled
            // otherwise. A death with a Boss component becomes BossKill, and anything else is
            // Kill.
            HighlightKind highlightKind = HighlightKind.Kill;
            if(health.gameObject.tag == "Hero")
            {
                if(Globals.Instance.GetAliveHeroes().Count() == 0)
                {
                    highlightKind = HighlightKind.LastHeroKilled;
                }
                else
                {
                    highlightKind = HighlightKind.HeroKilled;
                }
            }
            else if(health.gameObject.TryGetComponent<Boss>(out Boss boss))
            {
                highlightKind = HighlightKind.BossKill;
            }
            _logger.VeryVerbose("Enqueue death, for go: " + health.gameObject.name);
            _lastHighlightsActions.Enqueue(new HighlightAction(highlightKind, Time.time));
        }

        void OnObjectiveRoomFailed(ObjectiveRooms.ObjectiveRoom a)
        {
            if(!_started)
            {
                return;
            }
            _lastHighlightsActions.Enqueue(new HighlightAction(HighlightKind.ObjectiveRoomFailed, Time.time));
        }

        void OnObjectiveRoomSucceed(ObjectiveRooms.ObjectiveRoom a)
        {
            if(!_started)
            {
                return;
            }
            _lastHighlightsActions.Enqueue(new HighlightAction(HighlightKind.ObjectiveRoomSuccess, Time.time));
        }

        void OnCrownChanged(Hero a)
        {
            if(!_started)
            {
                return;
            }
            _lastHighlightsActions.Enqueue(new HighlightAction(HighlightKind.CrownChanged, Time.time));
        }

        /// <summary>
        /// Drops actions older than the recorder's window and stops at the first recent one. With
        /// SecondsToKeep 10 at time 30, actions before 20 are removed.
        /// </summary>
        void FrameCleanup()
        {
            float secondesToKeep = _gameRecorder.SecondsToKeep;
            while(_lastHighlightsActions.TryPeek(out HighlightAction highlightAction))
            {
                bool isTooOld = highlightAction.Time < Time.time - secondesToKeep;
                if(!isTooOld)
                {
                    break;
                }
                _lastHighlightsActions.Dequeue();
            }
        }

        void RemoveHighlight(Highlight highlight)
        {
            _logger.Info("Remove highlight");
            _keptHighlights.Remove(highlight);
        }

        void KeepHighlight(Highlight highlight)
        {
            _logger.Info("Add highlight");
            highlight.SetGameRecord(_gameRecorder.GetClonedCurrentRecord());
            _keptHighlights.Add(highlight);
        }

        /// <summary>
        /// Keeps the last SecondsToKeep seconds at once with the highest priority, bypassing every
        /// comparison and the _toKeepCount limit.
        /// </summary>
        public void ForceKeepHighlight()
        {
            float time = Time.time;
            Highlight highlight = new Highlight(time - _gameRecorder.SecondsToKeep, time, HighlightKind.ForceKept, 0);
            highlight.SetGameRecord(_gameRecorder.GetClonedCurrentRecord());
            _keptHighlights.Add(highlight);
        }

        /// <summary>
        /// Runs every frame, so each candidate is the window ending now.
        /// </summary>
        public void KeepHighlightIfBetter()
        {
            float now = Time.time;

            float startTime = now - _gameRecorder.SecondsToKeep;
            float timeMargin = 1;
            // Actions from the last second are left out. They stay queued and are counted on later
            // frames.
            List<HighlightAction> allActions = _lastHighlightsActions.Where(h => h.Time < now - timeMargin).ToList();

            if(!allActions.Any())
            {
                return;
            }

            // The candidate takes the kind of its highest-priority action and the summed points of
            // all actions. Damage of 10 and 15 plus a crown change gives a CrownChanged candidate
            // with 25 points.
            HighlightAction fastestAction = allActions.MaxBy(l => l.HighlightKind.GetPriority());
            HighlightKind mostImportantHighlightKind= fastestAction.HighlightKind;
            int mostImportantPriority = mostImportantHighlightKind.GetPriority();
            int points = allActions.Sum(h => h.Points);
            Highlight potentialHighlight = new Highlight(startTime, now, mostImportantHighlightKind, points);

            // A kept window keeps intersecting the sliding candidate until SecondsToKeep has
            // passed. The newer overlapping window replaces it only if it is better than every
            // window it overlaps.
            IEnumerable<Highlight> intersectedKeptHighlights = _keptHighlights.Where(i => i.IsIntersectingWith(potentialHighlight)).ToList();

            //Intersect
            if(intersectedKeptHighlights.Any())
            {
                _logger.Verbose("Intersection");
                //New action is better?
                if(intersectedKeptHighlights.All(i => potentialHighlight.IsBetterThan(i)))
                {
                    _logger.Verbose("Better Intersection: insert");
                    foreach(Highlight intersected in intersectedKeptHighlights)
                    {
                        RemoveHighlight(intersected);
                    }
                    KeepHighlight(potentialHighlight);
                    return;
                }
                else
                {
                    _logger.Verbose("Not better: ignore");
                    return;
                }
            }

            //Check if important
            int? maxSameImportanceKept = mostImportantHighlightKind.KeepCount();
            if(maxSameImportanceKept != null)
            {
                List<Highlight> sameImportanceKepHighlights = _keptHighlights.Where(h => h.HighlightKind == mostImportantHighlightKind).ToList();
                int strSameImportanceKepCount = sameImportanceKepHighlights.Count();
                if(strSameImportanceKepCount + 1 > maxSameImportanceKept.Value)
                {
                    _logger.Verbose($"Got more {fastestAction} actions than kept count ({strSameImportanceKepCount} > {maxSameImportanceKept.Value})");
                    RemoveHighlight(sameImportanceKepHighlights.First());
                    KeepHighlight(potentialHighlight);
                    return;
                }
            }

            // While there is room, any candidate that does not intersect is kept.
            if(_keptHighlights.Count < _toKeepCount)
            {
                _logger.Verbose("Still place");
                KeepHighlight(potentialHighlight);
                return;
            }

            // When full, the weakest kept highlight is found: lowest priority, then fewest points.
            // With kept Kill highlights of 30 and 12 points and a 50-priority one, a 20-point Kill
            // candidate replaces the 12-point highlight. Otherwise the candidate is dropped.
            int minKeptPriority = _keptHighlights.Min(h => h.HighlightKind.GetPriority());
            Highlight minKepHighlight = _keptHighlights.Where(h => h.HighlightKind.GetPriority() == minKeptPriority).MinBy(h => h.Points);
            if(potentialHighlight.IsBetterThan(minKepHighlight))
            {
                _logger.Verbose("More priority or points");
                RemoveHighlight(minKepHighlight);
                KeepHighlight(potentialHighlight);
                return;
            }
        }

        void Update()
        {
            if(!_started)
            {
                return;
            }
            // Cleanup runs first so the candidate only sums actions that are still inside the
            // window.
            FrameCleanup();
            KeepHighlightIfBetter();
        }

        [SerializeField]
        [ReadOnlyField]
        bool _started;

        /// <summary>
        /// Dereferences _gameRecorder, so a recorder must already be set.
        /// </summary>
        public void StartRecord()
        {
            _started = true;
            _gameRecorder.StartRecord();
        }

        /// <summary>
        /// Queued actions are discarded, but kept highlights remain.
        /// </summary>
        public void PauseRecord()
        {
            _started = false;
            _lastHighlightsActions = new Queue<HighlightAction>();
            _gameRecorder?.PauseRecord();
        }

        public void StopRecord()
        {
            PauseRecord();
        }

        [SerializeField]
        [ReadOnlyField]
        GameRecorder _gameRecorder;

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IEnumerable<Highlight> GetHighlights()
        {
            return _keptHighlights;
        }

        /// <summary>
        /// The previous recorder is paused before it is replaced. The new one is not started here.
        /// </summary>
        public void SetGameRecorder(GameRecorder gameRecorder)
        {
            _gameRecorder?.PauseRecord();
            _gameRecorder = gameRecorder;
        }
    }
}
