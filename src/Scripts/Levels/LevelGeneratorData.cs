/*
 * Holds the settings for one level as an asset created from the ScriptableObjects/LevelGenerator
 * menu. Level.Generate hands it to Generator2D and reads its presentation fields directly: title,
 * background and fog colors, light, enemy prefabs, debrief and objective-room prefabs, replacement
 * prefabs, music and wall edge color. LevelsAdressablesHandler loads these assets by index.
 */
using MapGenerator;
using Modifiers;
using ObjectiveRooms;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "LevelGenerator", menuName = "ScriptableObjects/LevelGenerator")]
public class LevelGeneratorData : ScriptableObject
{
    [Serializable]
    public class DirectionalLightInfo
    {
        public float Intensity = 1.0f;
        public Color Color = Color.white;
    }

    [SerializeField] public Vector2Int Size;

    [Header("Mandatory Rooms")]

    [SerializeField] public GameObject[] MandatoryRoomPrefabs;
    [SerializeField] public GameObject[] ObjectiveRoomsPrefabs;
    [SerializeField] public GameObject[] BigRoomsPrefabs;
    [SerializeField] public GameObject[] MediumRoomsPrefabs;
    [SerializeField] public GameObject[] SmallRoomsPrefabs;

    [Header("Extra rooms")]

    [SerializeField] public GameObject SpawnRoomPrefab;
    [SerializeField] public GameObject BossRoomPrefab;
    [SerializeField] public GameObject HarderBossRoomPrefab;
    [SerializeField] public GameObject[] HiddenRoomPrefabs;

    [Header("==")]
    [SerializeField] public GameObject HallwayPrefab;
    /// <summary>
    /// Also handed to FollowingHeroesWaveSpawner once the build is done.
    /// </summary>
    [SerializeField] public EnemyPrefabs EnemyPrefabs;
    [SerializeField] public GemsPrefabs GemsPrefabs;
    [SerializeField] public GameObject[] ImportantEnemiesPrefabs;
    [SerializeField] public GameObject UnicornPrefab;
    [SerializeField] public HallwayCostModifier HallwayCostModifier;
    [SerializeField] public GameObject BellowGroundWallPrefab;

    [Header("Not related to LevelGenerator")]

    [Tooltip("Name badly chosen. ~particle effect that follow the Hero.")]
    [SerializeField] public GameObject PrefabToInstanciateWithLevel;

    /// <summary>
    /// Started through the music player's ReplacePlay when this data is passed to Level.Generate.
    /// </summary>
    [SerializeField] public AudioClip Music;

    [Tooltip("If specified will instanciate that prefab on (0,0) instead of generating the level. Usefull for special levels.")]
    [SerializeField] public GameObject ReplaceGenerationByThatPrefab;
    [Tooltip("If specified will instanciate that prefab on (0,0) instead of generating the level. Usefull for special levels.")]
    [SerializeField] public GameObject ReplaceGenerationByThatPrefabInHard;

    [SerializeField] public FogColorData FogColorData;

    [SerializeField] public LocalizedString Title;

    /// <summary>
    /// In the editor, Level deactivates this asset before instantiating it if it is active.
    /// </summary>
    [SerializeField] public GameObject DebriefRoomPrefab;

    [Tooltip("Used only if difficulty want to.")]
    [SerializeField] public GameObject BossAttackObjectiveRoomPrefab;

    [Header("Objective Rooms")]
    [Tooltip("If -1: put all rooms. If > room counts: will take only room count.")]
    [SerializeField] public int ObjectiveRoomCount = -1;

    [Header("Big rooms  Rooms")]

    [SerializeField] public int BigRoomCount = 3;

    [Header("Medium  Rooms")]

    [SerializeField] public int MediumRoomCount = 5;

    [Header("Small Rooms")]

    [SerializeField] public int SmallRoomAttemptCount = 10;

    [Tooltip("In case you don't want to have walls in the midle of the hallway.")]
    [SerializeField] public bool RemoveSmallRoomsUnecessaryWalls = true;

    [Header("Hidden Rooms")]

    [SerializeField] public int HiddenRoomMinCount = 1;
    [SerializeField] public int HiddenRoomMaxCount = 3;

    [SerializeField] public int ImportantEnemiesCount = 1;
    [SerializeField] public float UnicornChance = 0.33f;

    [SerializeField] public float KeepEdgeChance = 0.2f;

    [SerializeField] public float EdgeSizeMax = -1;

    [SerializeField] public int MinAbsoluteDistanceBetweenRooms = 1;

    [SerializeField] public float AdditionalHallwayProbability = .75f;

    [Header("Chest trigger waves")]
    [Tooltip("Chance to keep a trapped chest in a room with power chests")]
    [SerializeField] public float ChanceToHaveATrappedRoom = .5f;
    [SerializeField] public int TrappedRoomWaveRawSmallLevel = 20;
    [SerializeField] public int TrappedRoomWaveRawBigLevel = 30;

    [Header("Colors")]
    [SerializeField, ColorUsage(false)] public Color WallHiddenEdgeColor = Color.yellow;

    [SerializeField] public DirectionalLightInfo DirectionalLight = new();
    /// <summary>
    /// Applied to the main camera's background color.
    /// </summary>
    [SerializeField, ColorUsage(false)] public Color BackgroundColor = Color.black;

    /// <summary>
    /// When false, Level skips creating curses but still calls the curse manager's before- and
    /// after-generation hooks.
    /// </summary>
    [SerializeField] public bool InitializeCursesIfWanted = true;
}
