// The dungeon generator: a level generated through Generator2D from a seed, as Level.Generate does.
using System.Collections.Generic;
using System.Linq;
using GameRecorders;
using MapGenerator;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the generator's inputs in code, runs one full generation and checks the result
/// through the map grid and the RoomInfo components under the level.
/// </summary>
public class GeneratorTests : EngineTest
{
    /// <summary>
    /// The layer index is looked up by name once; every ground tile of the room and hallway prefabs
    /// built below goes on it.
    /// </summary>
    private static readonly int Ground = LayerMask.NameToLayer("Ground");

    [Fact]
    public void ASeedGivesALevelWhoseRoomsAreAllReachableFromTheSpawnRoomWithTheBossRoomPlaced()
    {
        LevelGeneratorData data = NewLevelData();

        Generator2D level = Generate(data, 1234);

        // Any error that Engine records during generation fails the test before the layout is
        // checked.
        Assert.Empty(Engine.Errors);
        Assert.Equal("Spawn Room", level.SpawnRoomGameObject.name);
        Assert.Equal("Boss Room", level.BossRoomGameObject.name);
        Assert.NotNull(level.SpawnRoomGameObject.GetComponentInChildren<HeroesSpawnRoomPositions>());
        RoomInfo[] rooms = level.GetComponentsInChildren<RoomInfo>();
        // Counts every RoomInfo under the level; the boss room is one of them, as checked below.
        Assert.True(rooms.Length >= 6, $"only {rooms.Length} rooms");
        // ReachableRooms keeps the order of this same array, so the two are equal exactly when no
        // room is cut off from the spawn room.
        Assert.Equal(rooms, ReachableRooms(level));
        Assert.Contains(level.BossRoomGameObject.GetComponent<RoomInfo>(), rooms);
        // Every ground cell of the boss room that lies inside the map must be ExtraRoom; cells
        // outside the bounds are filtered out before the map is indexed.
        Assert.All(level.BossRoomGameObject.GetComponent<RoomInfo>().GetGroundsMapPositions().Where(level.Map.InBounds),
            p => Assert.Equal(CellType.ExtraRoom, level.Map[p]));

        // A fresh generator with the same seed must give the same cell type at every position, and
        // another seed must change at least one cell.
        Assert.Equal(Cells(level), Cells(Generate(data, 1234)));
        Assert.NotEqual(Cells(level), Cells(Generate(data, 4321)));
    }

    // Level.Generate: SetData, SetSeed, then every step of ExecuteFragmentedGenerate.
    private static Generator2D Generate(LevelGeneratorData data, int seed)
    {
        // Unity runs Awake and OnEnable of components added to an inactive object only once it is
        // activated, so the private fields are filled first.
        GameObject go = new GameObject("Level");
        go.SetActive(false);
        Generator2D generator = go.AddComponent<Generator2D>();
        // Set writes private serialized fields by reflection and returns the generator, so the
        // calls chain.
        generator.Set("_logLevel", Logger.Level.Warning)
            .Set("_hallwayParent", Prefab("Hallway Parent", typeof(BoxCollider)))
            .Set("_parentTracker", go.AddComponent<ParentTracker>());
        go.SetActive(true);

        generator.SetData(data);
        generator.SetSeed(seed);
        // Draining the enumeration runs every step back to back in this call; the yielded statuses
        // are ignored.
        foreach (Generator2D.GenerationStatus _ in generator.ExecuteFragmentedGenerate())
        {
        }
        return generator;
    }

    // The rooms a hero walks to from the spawn room: out through its open doors, along hallway cells, in through open doors.
    private static RoomInfo[] ReachableRooms(Generator2D level)
    {
        RoomInfo[] rooms = level.GetComponentsInChildren<RoomInfo>();
        // Maps each cell in front of an open door to the rooms owning that door; a lookup gives an
        // empty sequence for any other cell.
        ILookup<Vector2Int, RoomInfo> doorsAt = rooms
            .SelectMany(r => r.GetComponentsInChildren<RoomEntry>().Where(e => e.DoorState == RoomEntry.State.Open)
                .Select(e => (cell: e.GetFowardGroundPositionInt(), room: r)))
            .ToLookup(d => d.cell, d => d.room);
        HashSet<RoomInfo> reached = new HashSet<RoomInfo>();
        HashSet<Vector2Int> walked = new HashSet<Vector2Int>();
        Queue<Vector2Int> toWalk = new Queue<Vector2Int>();

        // Adding a room a second time fails, so each room queues the cells in front of its open
        // doors only once.
        void Enter(RoomInfo room)
        {
            if (!reached.Add(room)) return;
            foreach (RoomEntry door in room.GetComponentsInChildren<RoomEntry>().Where(e => e.DoorState == RoomEntry.State.Open))
                toWalk.Enqueue(door.GetFowardGroundPositionInt());
        }

        Enter(level.SpawnRoomGameObject.GetComponent<RoomInfo>());
        while (toWalk.TryDequeue(out Vector2Int cell))
        {
            // Cells off the map or not hallway stop the walk, so rooms link only through hallways
            // and open doors; walked.Add comes last, so only in-bounds hallway cells are marked.
            if (!level.Map.InBounds(cell) || !level.Map[cell].IsHallway() || !walked.Add(cell)) continue;
            foreach (RoomInfo room in doorsAt[cell]) Enter(room);
            foreach (Vector2Int step in new[] { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right })
                toWalk.Enqueue(cell + step);
        }
        // Filters the full room array rather than returning the set, keeping its order for the
        // test's comparison.
        return rooms.Where(reached.Contains).ToArray();
    }

    /// <summary>
    /// Keeps only the cell types, in GetAllWithIndex order, so two levels compare equal when every
    /// position holds the same type.
    /// </summary>
    private static CellType[] Cells(Generator2D level) => level.Map.GetGrid().GetAllWithIndex().Select(c => c.Item1).ToArray();

    private static LevelGeneratorData NewLevelData()
    {
        LevelGeneratorData data = ScriptableObject.CreateInstance<LevelGeneratorData>();
        data.Size = new Vector2Int(60, 60);
        data.BigRoomsPrefabs = new[] { RoomPrefab("Big Room", 10, 8, Direction.Left, Direction.Right, Direction.Up, Direction.Down) };
        data.MediumRoomsPrefabs = new[] { RoomPrefab("Medium Room", 6, 6, Direction.Left, Direction.Up, Direction.Down) };
        data.SmallRoomAttemptCount = 0;
        data.ImportantEnemiesCount = 0;
        data.SpawnRoomPrefab = RoomPrefab("Spawn", 6, 6, Direction.Down);
        // Hero 1 sits at the spawn room's centre and is the only position listed by
        // HeroesSpawnRoomPositions, which the test expects on the placed spawn room.
        Child(data.SpawnRoomPrefab, "Hero 1", Vector3.zero);
        data.SpawnRoomPrefab.AddComponent<HeroesSpawnRoomPositions>()
            .Set("_positions", new[] { data.SpawnRoomPrefab.transform.Find("Hero 1") });
        data.BossRoomPrefab = RoomPrefab("Boss", 8, 8, Direction.Down);
        data.HallwayPrefab = HallwayPrefab();
        data.EnemyPrefabs = ScriptableObject.CreateInstance<EnemyPrefabs>();
        return data;
    }

    // A room as its prefab holds it: 1x1 ground tiles on the Ground layer, its box, a door (trigger) on the middle of each open side.
    private static GameObject RoomPrefab(string name, int width, int height, params Direction[] doors)
    {
        GameObject room = Prefab(name, typeof(RoomInfo), typeof(BoxCollider));
        BoxCollider box = room.GetComponent<BoxCollider>();
        box.size = new Vector3(width, 1, height);
        box.isTrigger = true;
        // Tiles are centred on the prefab: for width 6, x = 0 gives 0.5 - 3 = -2.5 and x = 5 gives
        // 2.5, so they cover -3 to 3.
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                Child(room, $"Ground {x},{y}", new Vector3(x + 0.5f - width / 2f, 0, y + 0.5f - height / 2f), typeof(BoxCollider))
                    .layer = Ground;
        foreach (Direction door in doors)
        {
            Vector2Int d = door.GetDirectionVectorInt();
            // A door sits on the room's edge, half a cell off the side's middle: with direction
            // vector (-1, 0) on a 10x8 room, x = -10 / 2 = -5 and z = 0 + 0.5 = 0.5, a tile centre
            // since every size here is even.
            GameObject entry = Child(room, "Entry " + door, new Vector3(d.x * width / 2f + (d.x == 0 ? 0.5f : 0), 0.5f, d.y * height / 2f + (d.y == 0 ? 0.5f : 0)),
                typeof(BoxCollider), typeof(RoomEntry));
            entry.GetComponent<BoxCollider>().isTrigger = true;
            entry.GetComponent<RoomEntry>().OpenToDirection = door;
        }
        return room;
    }

    private static GameObject HallwayPrefab()
    {
        GameObject hallway = Prefab("Hallway", typeof(HallwayInfo));
        HallwayInfo info = hallway.GetComponent<HallwayInfo>();
        // Unlike room tiles, the hallway cell spans 0 to 1 from the prefab origin, with a wall on
        // each of its four edges at half height.
        info.Ground = Child(hallway, "Ground", new Vector3(0.5f, 0, 0.5f), typeof(BoxCollider));
        info.Ground.layer = Ground;
        info.UpWall = Child(hallway, "Up Wall", new Vector3(0.5f, 0.5f, 1));
        info.DownWall = Child(hallway, "Down Wall", new Vector3(0.5f, 0.5f, 0));
        info.LeftWall = Child(hallway, "Left Wall", new Vector3(0, 0.5f, 0.5f));
        info.RightWall = Child(hallway, "Right Wall", new Vector3(1, 0.5f, 0.5f));
        return hallway;
    }

    private static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject prefab = Engine.NewPrefab(name);
        foreach (System.Type component in components) prefab.AddComponent(component);
        return prefab;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition, params System.Type[] components)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        foreach (System.Type component in components) child.AddComponent(component);
        return child;
    }
}
