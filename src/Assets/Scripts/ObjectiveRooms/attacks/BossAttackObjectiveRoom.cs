/*
 * Base for boss attacks that run while any objective room is active. The static AllOnStarted and
 * AllOnFinished events set RunningObjectiveRoom and call the start and finish hooks, and Update
 * calls RunningUpdate each frame in between.
 */
using UnityEngine;

public abstract class BossAttackObjectiveRoom : MonoBehaviour
{
    public ObjectiveRooms.ObjectiveRoom RunningObjectiveRoom { get; private set; }

    public bool Running => RunningObjectiveRoom != null;

    protected virtual void Awake()
    {
        ObjectiveRooms.ObjectiveRoom.AllOnStarted += OnStart;
        ObjectiveRooms.ObjectiveRoom.AllOnFinished += OnFinish;
    }

    /// <summary>
    /// The events are static, so unsubscribing keeps destroyed attacks from being called; overrides
    /// of Awake and OnDestroy must call base.
    /// </summary>
    protected virtual void OnDestroy()
    {
        ObjectiveRooms.ObjectiveRoom.AllOnStarted -= OnStart;
        ObjectiveRooms.ObjectiveRoom.AllOnFinished -= OnFinish;
    }

    private void OnStart(ObjectiveRooms.ObjectiveRoom room)
    {
        RunningObjectiveRoom = room;
        InternalOnStart(room);
    }

    private void OnFinish(ObjectiveRooms.ObjectiveRoom room)
    {
        RunningObjectiveRoom = null;
        InternalOnFinish(room);
    }

    private void Update()
    {
        if (Running)
            RunningUpdate();
    }

    protected virtual void InternalOnStart(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {

    }

    protected virtual void InternalOnFinish(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {

    }

    protected virtual void RunningUpdate()
    {

    }
}
