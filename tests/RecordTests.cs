// Game recording and replay (GameRecorder, GameRecordPlayer); the highlights built on them run in Run3Tests.
using System.Collections.Generic;
using System.Linq;
using GameRecorders;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test records live objects with a GameRecorder, plays a clone of the record with a
/// GameRecordPlayer, steps until it finishes, and then compares what the replay shows with what was
/// recorded. The replayed objects are looked up under the player's first child by name prefix.
/// </summary>
public class RecordTests : EngineTest
{
    [Fact]
    public void ObjectsMovedDuringTheRecordAreAtTheSamePlacesWhenReplayed()
    {
        GameRecorder recorder = NewRecorder();
        GameObject hero = Tracked(new GameObject("Hero"));
        GameObject bulletPrefab = Tracked(Engine.NewPrefab("Bullet"));
        GameRecordPlayer player = new GameObject("Replay").AddComponent<GameRecordPlayer>();

        recorder.AddInitialGameObject(hero);
        recorder.StartRecord();
        // The hero's path starts with its spawn place and gains one place after every step, 61 in
        // all. The bullet's path starts at its spawn place at frame 20, then gains one place per
        // step, 41 in all.
        List<Vector3> heroPath = new List<Vector3> { hero.transform.position }, bulletPath = new List<Vector3>();
        GameObject bullet = null;
        for (int frame = 0; frame < 60; frame++)
        {
            hero.transform.position += new Vector3(0.1f, 0, 0);
            if (frame == 20)
            {
                // The bullet appears only at frame 20, so the replay must show an object that was
                // absent when the record started.
                bullet = GameObjectFactory.Instantiate(bulletPrefab, hero.transform.position, Quaternion.identity);
                bulletPath.Add(bullet.transform.position);
            }
            if (bullet) bullet.transform.position += new Vector3(0, 0, 0.2f);
            Engine.Step();
            heroPath.Add(hero.transform.position);
            if (bullet) bulletPath.Add(bullet.transform.position);
        }
        // Thirty still frames after the last move, so that the final places lie inside the record
        // before it is cloned.
        Engine.Step(30);

        player.Play(recorder.GetClonedCurrentRecord());
        List<Vector3> heroReplay = new List<Vector3>(), bulletReplay = new List<Vector3>();
        while (!player.IsFinished)
        {
            Engine.Step();
            // Clone matches by prefix because the replayed copies need not keep the exact names.
            Transform replayed = player.transform.GetChild(0);
            heroReplay.Add(Clone(replayed, "Hero").position);
            // Before the bullet's spawn time there is no replayed bullet; Clone then returns null,
            // which tests false.
            if (Clone(replayed, "Bullet")) bulletReplay.Add(Clone(replayed, "Bullet").position);
        }

        Assert.Empty(Engine.Errors);
        AssertReplays(heroPath, heroReplay);
        AssertReplays(bulletPath, bulletReplay);
    }

    [Fact]
    public void TheAnimatorParametersOfARecordAreReplayed()
    {
        GameRecorder recorder = NewRecorder();
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.AddParameter("Weapon", AnimatorControllerParameterType.Int);
        controller.AddParameter("Speed", AnimatorControllerParameterType.Float);
        GameObject hero = new GameObject("Hero");
        // The object is inactive while its components are added, so their Awake runs only after
        // the tracked parameter names are set.
        hero.SetActive(false);
        hero.AddComponent<Animator>().runtimeAnimatorController = controller;
        AnimatorWrapper animator = hero.AddComponent<AnimatorWrapper>();
        hero.AddComponent<TrackMyStates>().Set("_stateTrackInfos", new List<StateTrackInfoCollection>
        {
            ScriptableObject.CreateInstance<AnimationParameterTrackInfo>().Set("_parameterName", "Weapon"),
            ScriptableObject.CreateInstance<AnimationParameterTrackInfo>().Set("_parameterName", "Speed"),
        });
        hero.SetActive(true);
        recorder.AddInitialGameObject(hero);
        recorder.StartRecord();
        Engine.Step(10);
        // The parameters change ten frames in, so the replay must carry values that were recorded
        // mid-way, not only the initial ones.
        animator.SetInteger("Weapon", 2);
        animator.SetFloat("Speed", 0.5f);
        Engine.Step(30);

        GameRecordPlayer player = new GameObject("Replay").AddComponent<GameRecordPlayer>();
        player.Play(recorder.GetClonedCurrentRecord());
        while (!player.IsFinished) Engine.Step();

        Animator replayed = Clone(player.transform.GetChild(0), "Hero").GetComponent<Animator>();
        Assert.Equal(2, replayed.GetInteger("Weapon"));
        Assert.Equal(0.5f, replayed.GetFloat("Speed"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnEnemyWokenOutOfItsRoomIsStillRecordedWhenTheRoomIsHidden()
    {
        // The level's tracker over a wing's tracker over a room's: the enemy leaves for a parent that is not its room's.
        GameRecorder recorder = NewRecorder();
        GameObject level = Tracked(new GameObject("Level"), parentTracker: true);
        GameObject wing = Tracked(Child(level, "Wing"), parentTracker: true);
        GameObject room = Tracked(Child(wing, "Room"), parentTracker: true);
        GameObject enemy = Tracked(Child(room, "Enemy"));
        GameObject awakeEnemies = Child(level, "Awake Enemies");
        recorder.AddInitialGameObject(level);
        recorder.StartRecord();
        Engine.Step(10);

        enemy.transform.SetParentTriggerRecordEvent(awakeEnemies.transform); // Enemy.WakeUp
        wing.SetActive(false); // the heroes left the wing: its RoomActiver hides it
        for (int frame = 0; frame < 30; frame++)
        {
            enemy.transform.position += new Vector3(0.1f, 0, 0);
            Engine.Step();
        }
        Engine.Step(10);

        GameRecordPlayer player = new GameObject("Replay").AddComponent<GameRecordPlayer>();
        player.Play(recorder.GetClonedCurrentRecord());
        while (!player.IsFinished) Engine.Step();
        // The replayed enemy is looked up under its recorded starting hierarchy. The check is on
        // world position, so it holds even though the live enemy now has another parent.
        Transform replayedEnemy = Clone(Clone(Clone(Clone(player.transform.GetChild(0), "Level"), "Wing"), "Room"), "Enemy");
        Assert.Equal(enemy.transform.position, replayedEnemy.position);
        Assert.Empty(Engine.Errors);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // The replayed places are places of the recording, in its order, sampled all along it, ending where it ended.
    private static void AssertReplays(List<Vector3> path, List<Vector3> replay)
    {
        // Replay is stepped every frame but recorded at 10 samples per second, so runs of equal
        // places are merged: [a, a, b, b, b, c] becomes [a, b, c].
        List<Vector3> places = replay.Where((p, i) => i == 0 || p != replay[i - 1]).ToList();
        Assert.True(places.Count >= 5, $"only {places.Count} places replayed");
        // Each place maps to the first path index within 0.001; an index of -1 marks a place that
        // was never on the recorded path.
        List<int> indexes = places.Select(p => path.FindIndex(r => (r - p).magnitude < 0.001f)).ToList();
        Assert.DoesNotContain(-1, indexes);
        // The indexes must be non-decreasing, so the replay never goes back along the path.
        Assert.Equal(indexes.OrderBy(i => i), indexes);
        Assert.Equal(path.Last(), places.Last());
    }

    /// <summary>
    /// Returns the first direct child whose name starts with the given name, or null when there is
    /// none.
    /// </summary>
    private static Transform Clone(Transform parent, string name) =>
        Enumerable.Range(0, parent.childCount).Select(parent.GetChild).FirstOrDefault(c => c.name.StartsWith(name));

    private static GameRecorder NewRecorder()
    {
        GameObject go = new GameObject("Level");
        go.SetActive(false);
        // With these settings the recorder keeps 5 s of history, sampled 10 times a second.
        GameRecorder recorder = go.AddComponent<GameRecorder>().Set("_secondsToKeep", 5f).Set("_recordPerSeconds", 10f);
        go.SetActive(true);
        return recorder;
    }

    // A TrackMyStates recording the position, as the heroes', enemies' and bullets' prefabs hold it.
    private static GameObject Tracked(GameObject go, bool parentTracker = false)
    {
        // The prior active state is restored afterwards, so an inactive object stays inactive.
        // While it is off, the track infos are set before the component's Awake.
        bool active = go.activeSelf;
        go.SetActive(false);
        ((TrackMyStates)go.AddComponent(parentTracker ? typeof(ParentTracker) : typeof(TrackMyStates))).Set("_stateTrackInfos", new List<StateTrackInfoCollection> { ScriptableObject.CreateInstance<PositionTrackInfo>() });
        go.SetActive(active);
        return go;
    }
}
