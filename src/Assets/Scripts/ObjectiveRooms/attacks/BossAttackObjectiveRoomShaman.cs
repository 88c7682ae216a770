/*
 * Places a totem at the objective room's floor button, on the ground plane and with the button's
 * rotation, and starts its power when the room starts. The totem is destroyed when the room
 * finishes.
 */
using UnityEngine;

public class BossAttackObjectiveRoomShaman : BossAttackObjectiveRoom
{
    [SerializeField] private GameObject _totemPrefab = null;

    private GameObject _totem = null;

    protected override void InternalOnStart(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        base.InternalOnStart(objectiveRoom);
        Transform button = objectiveRoom.FloorButton.transform;
        _totem = GameObjectFactory.Instantiate(_totemPrefab, button.position.WithY(0), button.rotation, objectiveRoom.transform);
        _totem.GetComponent<ShamanTotem>().StartPower();
    }

    protected override void InternalOnFinish(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        base.InternalOnFinish(objectiveRoom);
        GameObjectFactory.Destroy(_totem);
    }
}
