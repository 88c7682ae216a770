/*
 * Builds one playable level and then prepares the scene around it. Generate either instantiates a
 * fixed replacement prefab or steps through Generator2D's fragmented generation, yielding a frame
 * whenever half a second of work has passed. It then spawns the debrief room, strips content the
 * save data has not unlocked, builds the minimap and applies the level data's lighting, enemies,
 * camera, fog, colors and music. A time-scale modifier of 0 is pushed during the build and removed
 * afterwards, and camera damping is zeroed so the snap to the spawn room is immediate. IsGenerated
 * and OnLevelGenerated mark the end, so BossRoom, SpawnRoomPositions and DebriefRoom should only
 * be read after them.
 */
using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Modifiers;
using MapGenerator;
using ObjectiveRooms;
using GameRecorders;

public class Level : MonoBehaviour
{
    [SerializeField] private bool _generateOnStart;

    [SerializeField] private LevelGeneratorProgressionPanel _progressionPanel;
    public LevelGeneratorProgressionPanel LevelGeneratorProgressionPanel => _progressionPanel;


    [SerializeField] public Generator2D Generator2D;

    /// <summary>
    /// Evaluates to null when Generator2D is unassigned, through the null-conditional access.
    /// </summary>
    public Map Map => Generator2D?.Map;


    [SerializeField] public MinimapData MinimapData;

    /// <summary>
    /// Hidden in Awake and shown again only near the end of Generate.
    /// </summary>
    [SerializeField] private GameObject _toActivateAfterGeneration;

    [SerializeField] public FollowingHeroesWaveSpawner FollowingHeroesWaveSpawner;

    [HideInInspector] public int LastHeroIndexToGotChest;


    /// <summary>
    /// Set during Generate, either from the replacement prefab's children or from the generator's
    /// boss room object; null before that.
    /// </summary>
    public BossRoom BossRoom { get; set; }
    public HeroesSpawnRoomPositions SpawnRoomPositions { get; set; }
    public DebriefHandler DebriefRoom { get; set; }

    [SerializeField] public Transform EnemyAwakeParent;
    [SerializeField] public Transform EnemyAwakeWithoutActionParent;
    [SerializeField] public Transform ParticlesParent;
    [SerializeField] public Transform DecalsParent;
    [SerializeField] public Transform NoRoomParent;
    [SerializeField] public Transform BulletsParent;

    [SerializeField] public SoundPlayer SoundPlayer;
    [SerializeField] public SoundPlayer FootstepSoundPlayer;
    [SerializeField] public SoundPlayer UISoundPlayer;

    [SerializeField] public GameRecorder GameRecorder;

    [SerializeField] public GlobalGameUIs GlobalGameUIs;

    [SerializeField] public CinemachineVirtualCamera VirtualCamera;

    [SerializeField] public Light DirectionalLight;

    [SerializeField] public Fogs Fogs;

    [SerializeField] CameraWallHiders.CameraWallHider _cameraWallHider;

    /// <summary>
    /// Invoked once at the end of Generate, right after IsGenerated becomes true.
    /// </summary>
    public Action OnLevelGenerated;

    public bool IsGenerated { get; private set; }

    [SerializeField] public HeroRankHandler HeroRankHandler;
    [SerializeField] public CursesManager CursesManager;

    /// <summary>
    /// Level number passed to Generate; DestroyNotUnlocked treats index 0 specially when removing
    /// first-room power chests.
    /// </summary>
    private int _index;
    public int Index => _index;

    public float? LastChestWaveTime;

    private void Awake()
    {
        if (_toActivateAfterGeneration)
        {
            _toActivateAfterGeneration.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unity runs an IEnumerator returned from Start as a coroutine, so with _generateOnStart the
    /// level builds at index 0 using the default data, seed -1 and panel handling.
    /// </summary>
    private IEnumerator Start()
    {
        if (_generateOnStart)
        {
            return Generate(0);
        }
        return null;
    }

    private void OnDestroy()
    {
        if (DebriefRoom)
        {
            GameObjectFactory.Destroy(DebriefRoom.gameObject, 0f, false);
        }
    }

    /// <summary>
    /// Runs as a coroutine. The whole build block is skipped when Generator2D is missing or already
    /// generated, but the closing steps still run, with spawnRoomPosition left at Vector3.zero.
    /// When generatorData is given it replaces the generator's data before seeding, and it also
    /// supplies the optional level prefab, wall edge color and music at the end.
    /// </summary>
    public IEnumerator Generate(
        int index,
        LevelGeneratorData generatorData = null,
        int seed = -1,
        bool handleActiveStateOfProgressioPannel = true
    )
    {
        _index = index;
        Vector3 spawnRoomPosition = Vector3.zero;
        if (Generator2D != null && !Generator2D.Generated)
        {
            if (generatorData != null)
            {
                Generator2D.SetData(generatorData);
            }
            Generator2D.SetSeed(seed);
            Generator2D.UseHarderBossRoom = GlobalSettings.GameDifficulty.HarderBoss;

            // Pushes a time-scale modifier with value 0 for the length of the build; it is taken
            // off the stack at the end of this block.
            var pauseModifier = Globals.Instance.TimeScaler.TimeModifiers.AddSet(0);

            if (handleActiveStateOfProgressioPannel)
            {
                EnableProgressionPanel();
            }
            _progressionPanel.SetTitle(Generator2D.Data.Title);


            Camera.main.backgroundColor = Generator2D.Data.BackgroundColor;
            Fogs.SetColorData(Generator2D.Data.FogColorData);


            Stopwatch stopwatch = new();
            stopwatch.Start();

            // Curses are created from the difficulty's curse count only when the data allows it,
            // but the BeforeLevelGeneration hook runs either way.
            if (Generator2D.Data.InitializeCursesIfWanted)
            {
                CursesManager.InstanciateCurses(GlobalSettings.GameDifficulty.CurseCount, Generator2D.Data);
            }
            CursesManager.BeforeLevelGeneration();


            // The hard variant is chosen whenever HarderBoss is on; if that variant is unassigned,
            // replacementPrefab is null and the normal fragmented generation runs even when a
            // normal replacement exists.
            var replacementPrefab = GlobalSettings.GameDifficulty.HarderBoss ? Generator2D.Data.ReplaceGenerationByThatPrefabInHard : Generator2D.Data.ReplaceGenerationByThatPrefab;
            if (replacementPrefab)
            {
                var levelInstanciated = GameObjectFactory.Instantiate(replacementPrefab, Vector3.zero, Quaternion.identity, Generator2D.transform);
                yield return null;
                Generator2D.BuildNavMesh();
                yield return null;
                // The replacement must contain a BossRoom and a HeroesSpawnRoomPositions child;
                // the spawn position is that component's position 0.
                BossRoom = levelInstanciated.GetComponentInChildren<BossRoom>();
                SpawnRoomPositions = levelInstanciated.GetComponentInChildren<HeroesSpawnRoomPositions>();
                spawnRoomPosition = SpawnRoomPositions.GetPosition(0);
            }
            else
            {
                // Each enumerated item is a status text for the panel. Steps keep running in the
                // same frame until more than 0.5 s have passed since the last yield; with steps of
                // 0.2 s each, the yield comes after the third step, at 0.6 s.
                foreach (var generationStatus in Generator2D.ExecuteFragmentedGenerate())
                {
                    _progressionPanel.SetText(generationStatus);
                    if (stopwatch.Elapsed.TotalSeconds > 0.5)
                    {
                        stopwatch.Restart();
                        yield return null;
                    }
                }
                BossRoom = Generator2D.BossRoomGameObject.GetComponent<BossRoom>();
                SpawnRoomPositions = Generator2D.SpawnRoomGameObject.GetComponentInChildren<HeroesSpawnRoomPositions>();
                spawnRoomPosition = Generator2D.SpawnRoomGameObject.transform.position;
            }


            // In the editor an active debrief prefab asset is switched off first, so the
            // instantiated copy starts inactive.
            if (Application.isEditor && Generator2D.Data.DebriefRoomPrefab.activeSelf)
            {
                Debug.LogWarning($"Disabling debrief room prefab cause it wasn't.");
                Generator2D.Data.DebriefRoomPrefab.SetActive(false);
            }
            // Parented to the Game object rather than to this level, which is why OnDestroy
            // removes it explicitly.
            var debriefRoomObject = GameObjectFactory.Instantiate(
                Generator2D.Data.DebriefRoomPrefab,
                Globals.Instance.Game.transform,
                GameObjectFactory.PositionType.Original
            );
            DebriefRoom = debriefRoomObject.GetComponent<DebriefHandler>();

            // Ids are not predicable if we instanciate it post generation
            if (GlobalSettings.GameDifficulty.BossAttackInObjectiveRoom && Generator2D.Data.BossAttackObjectiveRoomPrefab)
            {
                Debug.Log("Instanciate BossAttackInObjectiveRoom");
                GameObjectFactory.Instantiate(
                    Generator2D.Data.BossAttackObjectiveRoomPrefab,
                    this.transform,
                    GameObjectFactory.PositionType.Original
                );
            }
            // Runs only after BossRoom and the generator's spawn room are known, since it reads
            // both.
            DestroyNotUnlocked();

            CursesManager.JustAfterLevelGeneration();
            MinimapData.Generate();

            DirectionalLight.intensity = Generator2D.Data.DirectionalLight.Intensity;
            DirectionalLight.color = Generator2D.Data.DirectionalLight.Color;

            FollowingHeroesWaveSpawner.SetEnemyPrefabs(Generator2D.Data.EnemyPrefabs);

            // Moves the camera over the spawn room center while keeping its own height and
            // rotation.
            var spawnRoomCenterPoint = SpawnRoomPositions.GetPosition(0);
            VirtualCamera.ForceCameraPosition(spawnRoomCenterPoint.WithY(VirtualCamera.transform.position.y), VirtualCamera.transform.rotation);

            // GetDamping reads only the X damping; after one second that value is written back to
            // all three axes. While damping is 0 the forced position applies without the camera
            // easing in from its old spot.
            var oldDamping = GetDamping();
            SetDamping(0);
            CoroutineUtils.StartCoroutineDoAfterXSec(this, 1, () => SetDamping(oldDamping));

            pauseModifier.RemoveFromStack();
        }

        // Runs even when the build block was skipped, placing the prefab at the spawn position or
        // at the origin.
        if (generatorData != null && generatorData.PrefabToInstanciateWithLevel)
        {
            GameObjectFactory.Instantiate(
                generatorData.PrefabToInstanciateWithLevel,
                spawnRoomPosition,
                Quaternion.identity,
                transform
            );
        }

        // The fog is centered on the spawn room, or on the origin when no build happened.
        Fogs.transform.position = spawnRoomPosition;

        if (_toActivateAfterGeneration)
        {
            _toActivateAfterGeneration.gameObject.SetActive(true);
        }

        // Fog visibility follows the global display setting, regardless of the level data.
        Fogs.gameObject.SetActive(GlobalSettings.DisplayFog);

        if (generatorData != null)
        {
            _cameraWallHider.TransparentMaterialCouples.SetColorParameter("_EdgeColor", generatorData.WallHiddenEdgeColor);
        }

        // The panel is removed only when this call was also responsible for enabling it.
        if (handleActiveStateOfProgressioPannel && _progressionPanel)
        {
            DisableProgressionPanel();
        }

        yield return null;

        if (generatorData != null)
        {
            GlobalSounds.Instance.MusicPlayer.ReplacePlay(generatorData.Music, true);
        }

        // Becomes true one frame after the panel is removed, and the listeners run immediately
        // afterwards.
        IsGenerated = true;

        OnLevelGenerated?.Invoke();

        yield return null;
    }

    /// <summary>
    /// Removes every RerollChestButton under the object, inactive ones included, and only logs a
    /// warning when there is none.
    /// </summary>
    void DestroyRerollButtonIn(GameObject parentGO)
    {
        var buttons = parentGO.GetComponentsInChildren<RerollChestButton>(true);
        if (buttons.Any() is false)
        {
            Debug.LogWarning($"No reroll button found in {parentGO.GetFullPath()}");
        }
        foreach (var button in buttons)
        {
            GameObjectFactory.Destroy(button.gameObject, 0f, true);
        }
    }

    /// <summary>
    /// Each block checks one SavedInfo unlock flag and removes the matching content: first-room
    /// power chests (level index 0 only), chest-room chests and their UI, reroll buttons in chest,
    /// boss and objective rooms, boss chests, shop sections and teleporters.
    /// </summary>
    void DestroyNotUnlocked()
    {
        Debug.Log("DestroyNotUnlocked");
        var savedInfo = SavedInfo.Instance;
        if (!savedInfo.DungeonFirstRoomItemUnlocked && _index == 0 && Generator2D.SpawnRoomGameObject)
        {
            Debug.Log("(not unlocked) Delete chest in first rooms");
            foreach (var powerChest in Generator2D.SpawnRoomGameObject.GetComponentsInChildren<PowerChest>(true))
            {
                GameObjectFactory.Destroy(powerChest.gameObject, 0f, true);
            }
        }

        if (!savedInfo.DungeonChestRoomUnlocked)
        {
            Debug.Log("(not unlocked) Delete chest in chest rooms");
            // Chest rooms are found by tag across the whole scene, then filtered to descendants of
            // the generator so tagged objects elsewhere are left alone.
            var chestRoomObjects = GameObject.FindGameObjectsWithTag("Chest Room")
                .Where(g => g.transform.IsChildOf(Generator2D.transform));
            foreach (var chestRoomObject in chestRoomObjects)
            {
                foreach (var ameliorationChest in chestRoomObject.GetComponentsInChildren<AmeliorationChest>(true))
                {
                    GameObjectFactory.Destroy(ameliorationChest.gameObject, 0f, true);
                }
                GameObjectFactory.Destroy(chestRoomObject.GetComponentInChildren<ChestRoomUISetter>(true).gameObject, 0f, true);
                GameObjectFactory.Destroy(chestRoomObject.GetComponentInChildren<DefaultRoomUI>(true).gameObject, 0f, true);
            }
        }
        if (!savedInfo.DungeonChestRommRerollButtonUnlocked)
        {
            Debug.Log("(not unlocked) Delete chest room reroll button");
            var chestRoomObjects = GameObject.FindGameObjectsWithTag("Chest Room")
                .Where(g => g.transform.IsChildOf(Generator2D.transform));
            foreach (var chestRoomObject in chestRoomObjects)
            {
                DestroyRerollButtonIn(chestRoomObject);
            }
        }

        if (!savedInfo.BossChestRerollButtonUnlocked)
        {
            Debug.Log("(not unlocked) Delete boss room reroll button");
            DestroyRerollButtonIn(BossRoom.gameObject);
        }
        if (!savedInfo.ObjectiveRoomChestRerollButtonUnlocked)
        {
            Debug.Log("(not unlocked) Delete objective room reroll button");
            foreach (var commonData in Generator2D.GetComponentsInChildren<ObjectiveRoomCommonData>())
            {
                DestroyRerollButtonIn(commonData.gameObject);
            }
        }
        if (!savedInfo.DungeonAfterBossChestsUnlocked && BossRoom)
        {
            Debug.Log("(not unlocked) Delete boss chest's");
            foreach (var ameliorationChest in BossRoom.gameObject.GetComponentsInChildren<AmeliorationChest>(true))
            {
                GameObjectFactory.Destroy(ameliorationChest.gameObject, 0f, true);
            }
        }

        if (Generator2D.SpawnRoomGameObject)
        {
            var shopRoon = Generator2D.SpawnRoomGameObject.GetComponentInChildren<ShopRoom>(true);
            if (shopRoon)
            {
                if (!savedInfo.ShopBigUpgradeUnlocked)
                {
                    shopRoon.DestroyBigAmeliorationShop();
                }
                if (!savedInfo.ShopSmallUpgradeUnlocked)
                {
                    shopRoon.DestroySmallAmeliorationShop();
                }
                // The continue shop is also removed when the difficulty disables continues, even
                // if it is unlocked.
                if (!savedInfo.ShopContinueUnlocked || GlobalSettings.GameDifficulty.NoContinue)
                {
                    shopRoon.DestroyContinueShop();
                }

                // The shop's UI is removed only when all three shop unlocks are missing;
                // NoContinue on its own does not remove it.
                if (!savedInfo.ShopContinueUnlocked &&
                    !savedInfo.ShopSmallUpgradeUnlocked &&
                    !savedInfo.ShopBigUpgradeUnlocked)
                {
                    GameObjectFactory.Destroy(shopRoon.GetComponentInChildren<ShopRoomUI>(true).gameObject, 0f, true);
                    GameObjectFactory.Destroy(shopRoon.GetComponentInChildren<RoomUISelectable>(true).gameObject, 0f, true);
                }
            }
        }

        if (!SavedInfo.Instance.TeleportersUnlocked)
        {
            Debug.Log("(not unlocked) Delete teleporters");
            var teleporters = Generator2D.GetComponentsInChildren<Teleporter>();
            foreach (var teleporter in teleporters)
            {
                GameObjectFactory.Destroy(teleporter.gameObject, 0f, true);
            }
        }
    }

    public void EnableProgressionPanel()
    {
        if (_progressionPanel)
        {
            _progressionPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Removes the panel object through GameObjectFactory.Destroy rather than deactivating it.
    /// </summary>
    public void DisableProgressionPanel()
    {
        if (_progressionPanel)
        {
            GameObjectFactory.Destroy(_progressionPanel.gameObject, 0f, false);
        }
    }

    float GetDamping()
    {
        return VirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>().m_XDamping;
    }

    void SetDamping(float value)
    {
        var compo = VirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>();
        compo.m_XDamping = value;
        compo.m_YDamping = value;
        compo.m_ZDamping = value;
    }

    /// <summary>
    /// Returns null when the player index has no panel, e.g. index 2 when there are two panels.
    /// </summary>
    public InGameHeroTooltip GetInGameHeroTooltip(int playerIndex)
    {
        var panels = GlobalGameUIs.GameOverlayCanvas.InGameHeroPanels;
        if (playerIndex >= panels.Length)
        {
            return null;
        }
        return panels[playerIndex].HeroTooltip;
    }

    public InGameHeroTooltip GetInGameHeroTooltip(Hero hero)
    {
        return GetInGameHeroTooltip(hero.PlayerIndex);
    }
}
