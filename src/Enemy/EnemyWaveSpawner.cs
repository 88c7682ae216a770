/*
 * Spawns enemy waves over time: TriggerWave asks EnemyLevelBalancer for a list of prefabs and
 * appends them to a queue, and each Update drains that queue a few enemies per tick at precomputed
 * spawn positions. Spawn positions come from the map pathfinder. They start either from the open
 * entries of the room holding the center, or from the center itself in a hallway. They are
 * recomputed only at spawn time, after SetSpawnCenterPosition has moved the center far enough.
 * Spawned enemies are tracked, so a cleanup pass about once per second can see when the queue and
 * every tracked enemy are gone and raise OnWaveFinished.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

public class EnemyWaveSpawner : MonoBehaviour {

	private EnemyLevelBalancer _enemyLevelBalancer = new EnemyLevelBalancer();

	[SerializeField]
	private int _unitCostMin = 10;
	[SerializeField]
	private int _spawnPositionsCount = 10;

	[SerializeField] 
	private bool _forbidExtraRooms;
	[SerializeField] 
	private bool _forbidExtraHallways;

	private Vector2? _spawnCenterPosition;
	private Vector2? _newSpawnCenterPosition; // We have a new position to work with for spawn positions, but we don't compute them directly for performance reasons.

	private Vector3[] _spawnPositions;
	/// <summary>
	/// Starts at -1 so the first spawn is pre-incremented to index 0; it then persists across ticks
	/// and waves, so positions are used round-robin.
	/// </summary>
	private int _lastSpawnPositionIndexTaken = -1;

	[SerializeField, ReadOnlyField]
	private List<GameObject> _enemiesPrefabsToSpawn;
	[SerializeField, ReadOnlyField]
	private List<GameObject> _instanciatedEnemies;

	[SerializeField, ReadOnlyField]
	private int _enemyCountPerTick = 5;
	[SerializeField, ReadOnlyField]
	private float _timeBetweenTicks = 0.3f;
	/// <summary>
	/// Accumulates time toward the next tick; TriggerWave presets it to _timeBetweenTicks on a
	/// fresh wave so the first batch spawns on the next Update.
	/// </summary>
	private float _spawnTime;

	/// <summary>
	/// Accumulator for the cleanup pass in Update, which runs once it exceeds one second.
	/// </summary>
	private float _cleaupTime;

	[Serializable]
	public struct WaveInfo {
		public int RawLevel;
		public EnemyPrefabs EnemyPrefabs;
		public int EnemyPerTick;
		public float TimeBetweenTicks;
	}

	public bool WaveOnGoing {
		get; private set;
	}

	public Action OnWaveSpawnFinished;
	public Action OnWaveFinished;

	void Awake() {
		_instanciatedEnemies = new List<GameObject>();
		_enemiesPrefabsToSpawn = new List<GameObject>();
		_cleaupTime = 0;
	}

	public void TriggerWave(int rawLevel, EnemyPrefabs enemyPrefabs) {
		TriggerWave(new WaveInfo() {
			EnemyPerTick = 5,
			TimeBetweenTicks = 0.3f,
			RawLevel = rawLevel,
			EnemyPrefabs = enemyPrefabs,
		});
	}

	public void TriggerWave(WaveInfo waveInfo) {
		// A non-empty queue means a wave is still spawning: the new enemies are appended to it and
		// the tick parameters of this call replace the current ones.
		bool alreadyPlaying = _enemiesPrefabsToSpawn.Any();
		if (alreadyPlaying) {
			if (_enemyCountPerTick != waveInfo.EnemyPerTick || _timeBetweenTicks != waveInfo.TimeBetweenTicks) {
				Debug.LogWarning("You trigger two waves with different parameters. You may want to change how EnemyWaveSpawner works to handle that.");
			}
		}

		// The selector lets the balancer pick only prefabs whose Enemy reports CanMove(true).
		List<GameObject> prefabsToAdd = _enemyLevelBalancer.GetEnemiesForLevel(waveInfo.RawLevel, waveInfo.EnemyPrefabs,
			selector: e => e.GetComponent<Enemy>().CanMove(true));

		_enemiesPrefabsToSpawn.AddRange(prefabsToAdd);

		WaveOnGoing = true;
		_enemyCountPerTick = waveInfo.EnemyPerTick;
		_timeBetweenTicks = waveInfo.TimeBetweenTicks;

		if (!alreadyPlaying) {
			// Else the wave was on pause and we want to resume it
			_spawnTime = _timeBetweenTicks;
		}
	}

	public void SetSpawnCenterPosition(Vector2 position) {
		_newSpawnCenterPosition = position;
	}

	public void SetSpawnCenterPosition(Vector3 position) {
		SetSpawnCenterPosition(position.ToVector2XZ());
	}

	/// <summary>
	/// Returns without work when no new center is pending. When positions exist and the pending
	/// center is under 3 units from the current one, the pending value is kept so later ticks
	/// compare again, e.g. a hero drifting 1 unit per tick triggers a recompute on the tick where
	/// the distance reaches 3.
	/// </summary>
	private void RunRecomputeArroundHeroesSpawnPositionsIfNeeded() {
		if (!_newSpawnCenterPosition.HasValue) {
			if (_spawnCenterPosition.HasValue) {
				return; // Not new position, we can return.
			} else {
				Debug.LogWarning("No center position ?");
				return; // No initial position, return, we will try again later.
			}
		}

		if (_spawnPositions != null) {
			// _spawnCenterPosition has a value here because ComputeSpawnPositionsArround sets it
			// before assigning _spawnPositions.
			float distance = (_newSpawnCenterPosition.Value - _spawnCenterPosition.Value).magnitude;
			if (distance < 3) return;
		}
		ComputeSpawnPositionsArround(_newSpawnCenterPosition.Value);

		_newSpawnCenterPosition = null;
	}

	/// <summary>
	/// Keeps the first positionToTake cells in the order given and offsets each by half a unit in X
	/// and Z at height 0.
	/// </summary>
	private Vector3[] FormatMapCells(IEnumerable<MapGenerator.Map.PosWithCost> cells, int positionToTake) {
		return cells.Take(positionToTake)
			.Select(p => p.Position.ToVector3WithY(0) + new Vector3(0.5f, 0, 0.5f)).ToArray();
	}

	private void ComputeSpawnPositionArroundHallway(Vector2 centerPosition) {
		// Reads _spawnCenterPosition, which the caller has just set to centerPosition; the shuffle
		// keeps successive spawns from following the distance order.
		_spawnPositions = FormatMapCells(Globals.Instance.CurrentLevel.Map.GetAllCellsOrderedByRealDistance(
				_spawnCenterPosition.Value.ToFloorVector2Int(), _unitCostMin, GetPathCost),
				_spawnPositionsCount).Shuffle();
	}

	private void ComputeSpawnPositionArroundRoom(MapGenerator.RoomInfo roomInfo) {
		// Keeps one open entry per connection: an entry is skipped when the entry it links to is
		// already in the list.
		List<MapGenerator.RoomEntry> differentsRoomEntry = new List<MapGenerator.RoomEntry>();
		foreach (MapGenerator.RoomEntry roomEntry in roomInfo.GetEntries().Where(r => r.DoorState == MapGenerator.RoomEntry.State.Open)) {
			if (!differentsRoomEntry.Contains(roomEntry.LinkedTo)) {
				differentsRoomEntry.Add(roomEntry);
			}
		}

		// Positions are split evenly over entries and rounded up, e.g. 10 positions over 3 entries
		// gives 4 each, up to 12 in total.
		int countPerEntry = Mathf.CeilToInt((float)_spawnPositionsCount / (float)differentsRoomEntry.Count);

		List<Vector2Int> groundPositionFilter = roomInfo.GetGroundsMapPositions(false);

		List<Vector3> positionsTotal = new List<Vector3>();
		foreach (MapGenerator.RoomEntry entry in differentsRoomEntry) {
			// Each search starts from the ground cell in front of the entry and is restricted by
			// groundPositionFilter.
			Vector3[] newPositions = FormatMapCells(Globals.Instance.CurrentLevel.Map
				.GetAllCellsOrderedByRealDistance(entry.GetFowardGroundPositionInt(), _unitCostMin, GetPathCost, groundPositionFilter),
				countPerEntry);
			positionsTotal.AddRange(newPositions);
		}

		// Shuffling mixes the per-entry groups so consecutive spawns are spread across entries.
		_spawnPositions = positionsTotal.Shuffle();
	}

	// Compute all spawn positions with the pathfinder.
	public void ComputeSpawnPositionsArround(Vector2 centerPosition) {
		// Stored first because the hallway search and the recompute check both read this field.
		_spawnCenterPosition = centerPosition;

		if (Globals.Instance.CurrentLevel.Map == null) {
			Debug.LogWarning("No map");
			// Without a map the spawner falls back to its own position as the single spawn point.
			_spawnPositions = new Vector3[] { transform.position };
			return;
		}

		// A spawner placed under a room uses that room; otherwise the room is looked up at the
		// center, and the hallway search is used when none is found.
		MapGenerator.RoomInfo roomInfo = GetComponentInParent<MapGenerator.RoomInfo>();
		if (roomInfo == null) {
			Transform unknowRoomTransform = Globals.Instance.GetRoomTransformAtPosition(_spawnCenterPosition.Value.ToVector3WithY(0.5f));
			if (unknowRoomTransform) {
				roomInfo = unknowRoomTransform.GetComponent<MapGenerator.RoomInfo>();
			} else {
				Debug.LogWarning($"({name}) No room at spawn position ?");
			}
		}

		if (roomInfo) {
			ComputeSpawnPositionArroundRoom(roomInfo);
		} else {
			ComputeSpawnPositionArroundHallway(centerPosition);
		}
	}
	
	/// <summary>
	/// Cost callback for the pathfinder: a step costs 1 when allowed and -1 when blocked. A 1-unit
	/// raycast from the center of the from cell, 0.2 above the floor, toward the neighbour blocks
	/// any step through a wall; then the cell type decides, with extra rooms and extra hallways
	/// governed by the two forbid flags and hidden rooms and empty cells always blocked.
	/// </summary>
	private int GetPathCost(Vector2Int from, Vector2Int to, MapGenerator.CellType cellType) {
		// Check closeness to rooms
		Vector3 directionToGo = (to - from).ToVector3WithY(0);
		if (Physics.Raycast((from.ToVector3WithY(0.2f) + new Vector3(0.5f,0f, 0.5f)), directionToGo, 1f, Globals.WallMask)) {
			// We hit a wall, invalid path
			return -1;
		}

		switch (cellType) {
			case MapGenerator.CellType.Room:
			case MapGenerator.CellType.Hallway:
			case MapGenerator.CellType.SmallRoomHallway:
				return 1;
			case MapGenerator.CellType.None:
				return -1;
			case MapGenerator.CellType.ExtraRoomHallway:
				if (!_forbidExtraHallways) {
					return 1;
				} else {
					return -1;
				}
			case MapGenerator.CellType.ExtraRoom:
				if (!_forbidExtraRooms) {
					return 1;
				} else {
					return -1;
				}
			case MapGenerator.CellType.HiddenRoom:
				return -1;
			default:
				// Any cell type not listed throws rather than getting a default cost.
				throw new NotImplementedEnumException(cellType);
		}
	}

	/// <summary>
	/// Only empties the queue; WaveOnGoing stays true until the cleanup pass sees every tracked
	/// enemy destroyed.
	/// </summary>
	public void StopSpawning() {
		_enemiesPrefabsToSpawn.Clear();
	}

	public bool GizmoDisplaySpawnTiles {
		get; set;
	}

	private void OnDrawGizmos() {
		if (_spawnPositions == null) {
			return;
		}

		if (GizmoDisplaySpawnTiles && _spawnPositions != null) {
			float shade = 1;
			// Cubes grow toward 5 units high and fade from red to black along the array, showing
			// the shuffled order in which positions are used.
			float shadeCoef = 1f / (float)_spawnPositions.Length;

			float yCoef = 5f / _spawnPositions.Length;
			float y = 0;

			foreach (Vector3 spawnPos in _spawnPositions) {
				Gizmos.color = new Color(shade, 0, 0);
				Gizmos.DrawCube(spawnPos + new Vector3(0, y * 0.5f, 0), new Vector3(0.5f, y, 0.5f));

				y += yCoef;
				shade -= shadeCoef;

				Gizmos.DrawSphere(spawnPos, 0.5f);
			}
		}
	}

	private void OnDrawGizmosSelected() {
		if (_newSpawnCenterPosition != null) {
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(_newSpawnCenterPosition.Value.ToVector3WithY(0), new Vector3(1, 2, 1));
		}

		if (_spawnCenterPosition != null) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawCube(_spawnCenterPosition.Value.ToVector3WithY(0), new Vector3(1, 2, 1));
		}
	}

	private void SpawnUpdate() {
		// Spawn
		if (!_enemiesPrefabsToSpawn.Any()) {
			return;
		}

		_spawnTime += Time.deltaTime;
		if (_spawnTime >= _timeBetweenTicks) {
			_spawnTime = 0f;

			// Load the spawn positions just before the spawn.
			RunRecomputeArroundHeroesSpawnPositionsIfNeeded();

			// The tick is consumed with nothing spawned, and the queue is retried after the next
			// interval.
			if (_spawnPositions == null || _spawnPositions.Any() == false) {
				Debug.LogWarning("No spawn position.");
				return;
			}

			// Spawns up to _enemyCountPerTick enemies, stopping early when the queue empties.
			// Positions are taken round-robin, e.g. with 10 positions and the last index at 8, a
			// batch of 5 uses indices 9, 0, 1, 2 and 3.
			for (int spawnIndex = _enemyCountPerTick; _enemiesPrefabsToSpawn.Any() && spawnIndex > 0; --spawnIndex) {
				_lastSpawnPositionIndexTaken++;
				if (_lastSpawnPositionIndexTaken >= _spawnPositions.Count()) {
					_lastSpawnPositionIndexTaken = 0;
				}

				Vector3 position = _spawnPositions[_lastSpawnPositionIndexTaken];

				// A random prefab is removed from the queue, so spawn order does not follow the
				// balancer's list.
				GameObject enemyPrefab = _enemiesPrefabsToSpawn.TakeOneRandomThenRemoveIt();
				GameObject enemy = GameObjectFactory.Instantiate(enemyPrefab,
					position, Quaternion.identity, Globals.Instance.CurrentLevel.EnemyAwakeParent);

				Enemy enemyComp = enemy.GetComponent<Enemy>();
				enemyComp.WakeUp();

				enemy.AddComponent<AutoDestroyIfStuck>();

				Debug.Log(enemyComp.name + " spawned.");
				// Tracked so the cleanup pass and KillInstanciatedEnemies can find it.
				_instanciatedEnemies.Add(enemy);
			}

			// Fires once the last queued enemy has spawned, before those enemies die;
			// OnWaveFinished comes later from the cleanup pass.
			if (!_enemiesPrefabsToSpawn.Any()) {
				this.OnWaveSpawnFinished?.Invoke();
			}
		}
	}

	/// <summary>
	/// Cleanup runs before spawning, so enemies spawned this frame never take part in the same
	/// frame's cleanup check.
	/// </summary>
	void Update() {
		_cleaupTime += Time.deltaTime;
		if (_cleaupTime > 1f) {
			_cleaupTime = 0;
			CleanupInstanciatedEnemies();
		}
		SpawnUpdate();
	}

	/// <summary>
	/// Destroys every tracked enemy and empties the list; with the list empty the cleanup pass
	/// skips its check, so this call does not raise OnWaveFinished.
	/// </summary>
	public void KillInstanciatedEnemies() {
		foreach (GameObject enemy in _instanciatedEnemies) {
			GameObjectFactory.Destroy(enemy);
		}

		_instanciatedEnemies.Clear();
	}

	/// <summary>
	/// The wave ends only when the list was non-empty at this check, becomes empty after removing
	/// destroyed objects, and nothing is left to spawn.
	/// </summary>
	private void CleanupInstanciatedEnemies() {
		// Cleanup instanciatedEnemies
		if (_instanciatedEnemies.Any()) {
			_instanciatedEnemies.RemoveDestroyedGameObjects();

			if (!_instanciatedEnemies.Any() && !_enemiesPrefabsToSpawn.Any()) {
				// Wave is finished
				OnWaveFinished?.Invoke();
				WaveOnGoing = false;
			}
		}
	}
}
