/*
 * Turns each player who joins through the Unity PlayerInputManager into a hero. SpawnNewHero runs
 * on each join: it hands the player's devices and index to the Hero, places it, then sets the
 * prefab for the next join. The running index is shared by both steps, so joining players cycle
 * through the prefabs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class HeroSpawner : MonoBehaviour
{
    private int _currentPlayerIndex = 0;

    [SerializeField]
    private GameObject[] _heroPrefabs;
    [SerializeField]
    private PlayerInputManager _playerInputManager;
    [SerializeField]
    private GameObject[] _spawnerParents;
    [SerializeField]
    private float _scale = 1f;

    private void Awake()
    {
        _playerInputManager.onPlayerJoined += SpawnNewHero;
        if (_heroPrefabs == null || !_heroPrefabs.Any())
        {
            // Falls back to the global hero list when none is set in the inspector.
            _heroPrefabs = Globals.Instance.HeroPrefabs;
        }
        // The manager instantiates playerPrefab on the next join, so this picks the first hero.
        _playerInputManager.playerPrefab = _heroPrefabs[0];
    }

    public void SpawnNewHero(PlayerInput playerInput)
    {
        if (!playerInput.devices.Any())
        {
            Debug.LogWarning("Spawn asked without devices.");
            return;
        }

        var name = playerInput.devices.First().name;
        Debug.Log($"Spawn hero for input {name}...");

        playerInput.GetComponent<Hero>().OnSpawn(playerInput.devices.ToArray(), _currentPlayerIndex, _currentPlayerIndex, null, null);

        if (!_spawnerParents.Any())
        {
            playerInput.transform.position = transform.position;
        }
        else
        {
            var parent = _spawnerParents[_currentPlayerIndex].transform;
            playerInput.transform.SetParent(parent);
            playerInput.transform.localPosition = Vector3.zero;
            playerInput.transform.localRotation = Quaternion.identity;
        }

        // Cycles through the prefabs: with two prefabs, joins get 0, 1, 0, 1.
        _currentPlayerIndex = (_currentPlayerIndex + 1) % _heroPrefabs.Length;
        SetNextSpawnIndex(_currentPlayerIndex);

        // Multiplies the prefab's own scale rather than replacing it.
        playerInput.transform.localScale *= _scale;
    }

    public GameObject[] GetHeroPrefabs() => _heroPrefabs;

    public void SetNextSpawnIndex(int index)
    {
        _playerInputManager.playerPrefab = _heroPrefabs[index];
    }
}
