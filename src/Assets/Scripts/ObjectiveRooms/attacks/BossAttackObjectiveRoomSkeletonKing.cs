/*
 * Spawns a continuous spawner prefab at the floor button, lowered to y 0, while an objective room
 * runs, and destroys it when the room finishes.
 */
using UnityEngine;

public class BossAttackObjectiveRoomSkeletonKing : BossAttackObjectiveRoom
{
    [SerializeField] private GameObject _continuousSpawnerPrefab;

    private GameObject _instanciated;

    protected override void InternalOnStart(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        Transform button = objectiveRoom.FloorButton.transform;
        _instanciated = GameObjectFactory.Instantiate(_continuousSpawnerPrefab, button.position.WithY(0), button.rotation, objectiveRoom.transform);
    }

    protected override void InternalOnFinish(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        GameObjectFactory.Destroy(_instanciated);
    }
}
