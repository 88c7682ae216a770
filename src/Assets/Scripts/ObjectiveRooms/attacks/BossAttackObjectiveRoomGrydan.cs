/*
 * Scatters projectiles from an objective room's floor button onto random ground tiles when the
 * room starts, and destroys the ones that landed when it finishes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BossAttackObjectiveRoomGrydan: BossAttackObjectiveRoom
{
    [SerializeField] private GameObject _projectilePrefab = null;

    private List<GameObject> _instanciateds = null;

    protected override void InternalOnStart(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        _instanciateds = new();
        List<GameObject> grounds = objectiveRoom.GetComponent<MapGenerator.RoomInfo>().GetGrounds().ToList();

        // One projectile per nine ground tiles, rounded up, with at least five: 30 tiles gives 4,
        // raised to 5; 100 tiles gives 12.
        int projectilesToSpawn = Mathf.CeilToInt(grounds.Count / 9f);
        if (projectilesToSpawn < 5)
            projectilesToSpawn = 5;

        for (int i = 0; i < projectilesToSpawn; i++)
        {
            GameObject instanciated = GameObjectFactory.Instantiate(
                _projectilePrefab,
                objectiveRoom.FloorButton.transform.position,
                Quaternion.identity,
                objectiveRoom.transform
            );

            GameObject ground = grounds.TakeOneRandomThenRemoveIt();
            // Lands at a random point up to one unit on x and z from the tile's position, after a
            // flight of 1 to 3 seconds.
            Vector3 destinationPosition = ground.transform.position + new Vector3(Random.Range(0f, 1f), 0, Random.Range(0f, 1f));

            ParabolicProjectile projectile = instanciated.GetComponent<ParabolicProjectile>();
            projectile.Initialize(destinationPosition, Random.Range(1f, 3f));
            projectile.OnInitializeOnGround += OnInitializedOnGround;
        }
    }

    private void OnInitializedOnGround(ParabolicProjectile projectile, GameObject instanciated)
    {
        // Only projectiles that report landing are tracked, so only those are destroyed in
        // InternalOnFinish.
        _instanciateds.Add(instanciated);
    }

    protected override void InternalOnFinish(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        base.InternalOnFinish(objectiveRoom);
        foreach (GameObject instanciated in _instanciateds)
            GameObjectFactory.Destroy(instanciated);
        _instanciateds = null;
    }
}
