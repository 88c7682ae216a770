/*
 * Drives a boss encounter from the room's side. When every hero stands in the start trigger,
 * StartBoss seals the room, clears waiting enemies, queues the music and wakes the boss. The
 * boss's own events then steer the cameras in order: OnStartEntry switches to a perspective intro
 * camera and frees heroes from StayOnCamera, OnStartEndEntry moves to the main intro camera with a
 * shake, and OnStartAttack restores the orthographic view and hands over to the fight camera.
 * OnBossDie dequeues the music, reopens the room's entries and stops the fight camera.
 */
using Cinemachine;
using System.Linq;
using UnityEngine;

public class BossRoom : MonoBehaviour
{
    [SerializeField] private HeroDetector _startBossTriggerCollider = null;
    [SerializeField] private Boss _boss = null;
    [SerializeField] private AudioClip _music = null;
    [SerializeField] private GameObjectsActiver _activersWhenAllHeroesIn;
    [SerializeField] private GameObjectsActiver _activersWhenBossKilled;

    [SerializeField] private bool _closeWhenAllHeroesIn = true;
    [Header("Intro")]
    [Header("cameras")]
    [SerializeField, Tooltip("To have a clean ortho deactivation. The transition will cut from main to this camera than ease from that one to _bossIntroVirtualCamera.")] private CinemachineVirtualCamera _introTransitionCamera;
    [SerializeField, Tooltip("Used before zoom and slowdown.")] private CinemachineVirtualCamera _beforeIntroVirtualCamera;
    [SerializeField, Tooltip("Used for all intro. (except at the begining if _beforeIntroVirtualCamera is specified)")] private CinemachineVirtualCamera _bossIntroVirtualCamera;
    [SerializeField, Tooltip("Time to go from _introTransitionCamera to _bossIntroVirtualCamera")] private float _introCameraTransitionBlendTime = 3f;
    [SerializeField] private CinemachineVirtualCamera _bossFightVirtualCamera;
    [Header("Shake intro")]
    [SerializeField] private float _shakeDuration = 1f;
    [SerializeField] private float _shakeAmplitude = 2.5f;

    [Header("Sounds")]
    [SerializeField] private AudioClip _endEntryAnimationSound;

    public Boss Boss => _boss;

    /// <summary>
    /// Every subscription made here is mirrored in OnDestroy; the trigger is used without a check,
    /// the boss only if set.
    /// </summary>
    private void Awake()
    {
        _startBossTriggerCollider.OnAllHeroesIn += OnAllHeroesInStartZone;
        if (_boss)
        {
            _boss.OnDead += OnBossDie;
            _boss.OnStartEntryAnimation += OnStartEntry;
            _boss.OnStartEndEntryAnimation += OnStartEndEntry;
            _boss.OnStartAttacks += OnStartAttack;
        }
    }

    private void OnDestroy()
    {
        if (_startBossTriggerCollider)
            _startBossTriggerCollider.OnAllHeroesIn -= OnAllHeroesInStartZone;
        if (_boss)
        {
            _boss.OnDead -= OnBossDie;
            _boss.OnStartEntryAnimation -= OnStartEntry;
            _boss.OnStartEndEntryAnimation -= OnStartEndEntry;
            _boss.OnStartAttacks -= OnStartAttack;
        }
    }

    private void OnBossDie()
    {
        Debug.Log("On Boss Die");
        GlobalSounds.Instance.MusicPlayer.Dequeue(_music);
        Hero killer = _boss.Killer;
        // With no recorded killer, a random hero speaks the victory line instead.
        if (!killer)
            killer = Globals.Instance.GetAllHeroes().TakeOneRandom();
        killer.HeroSoundsPlayer.PlayDefeatBoss();
        _activersWhenBossKilled.Apply();
        // RoomInfo is optional here, unlike in StartBoss, which calls GetComponent and uses the
        // result directly.
        if (TryGetComponent(out MapGenerator.RoomInfo roomInfo))
        {
            foreach (MapGenerator.RoomEntry entry in roomInfo.GetEntries())
                entry.Open(false, true);
        }

        StopBossFightCamera();
    }

    /// <summary>
    /// Edits the brain's custom blend whose From name equals the transition camera's GameObject
    /// name, so the blend out of that camera lasts _introCameraTransitionBlendTime seconds;
    /// renaming the camera makes the lookup fail and log an error.
    /// </summary>
    private void SetTransitionBlendTime()
    {
        if (!_introTransitionCamera)
            return;
        CinemachineBrain cam = Camera.main.GetComponent<CinemachineBrain>();
        int index = cam.m_CustomBlends.m_CustomBlends.IndexOf(b => b.m_From == _introTransitionCamera.name);
        if (index < 0)
        {
            Debug.LogError("Couldn't find blend index");
            return;
        }
        cam.m_CustomBlends.m_CustomBlends[index].m_Blend.m_Time = _introCameraTransitionBlendTime;
    }

    private void EnableIntroVirtualCamera()
    {
        // Intro cameras work in perspective; OnStartAttack sets the main camera back to
        // orthographic.
        Camera.main.orthographic = false;
        if (_introTransitionCamera)
        {
            SetTransitionBlendTime();
            _introTransitionCamera.enabled = true;
            // Enabling the intro camera at the end of the frame lets the brain first cut to the
            // transition camera, then blend from it to the intro camera using the time set above.
            this.StartCoroutineDoAtTheEndOfFrame(() => _bossIntroVirtualCamera.enabled = true);
        }
        else
        {
            _bossIntroVirtualCamera.enabled = true;
        }
    }

    private void OnStartEntry()
    {
        // With a before-intro camera, the main intro camera waits until OnStartEndEntry.
        if (_beforeIntroVirtualCamera)
        {
            _beforeIntroVirtualCamera.enabled = true;
        }
        else if (_bossIntroVirtualCamera)
        {
            EnableIntroVirtualCamera();
        }

        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            // The tag must match the RemoveAll in OnStartAttack; it lifts the keep-on-screen rule
            // while the intro cameras frame the boss.
            hero.GetComponent<StayOnCamera>().ActiveModifiers.AddSet(false, "BossIntroCamera");
        }
    }

    private void OnStartEndEntry()
    {
        // Swaps only when both exist; with just the intro camera, OnStartEntry already enabled it.
        if (_beforeIntroVirtualCamera && _bossIntroVirtualCamera)
        {
            _beforeIntroVirtualCamera.enabled = false;
            EnableIntroVirtualCamera();
        }
        if (_bossIntroVirtualCamera)
        {
            // Expects a CameraShaker on the intro camera's object.
            _bossIntroVirtualCamera.GetComponent<CameraShaker>().Shake(_shakeAmplitude, _shakeDuration, 0.5f, 0.5f, "BossShakeEndEntry");
        }
        Globals.Instance.CurrentLevel.UISoundPlayer.PlayImportantSound(_endEntryAnimationSound);
    }

    private void OnStartAttack()
    {
        if (_bossIntroVirtualCamera)
        {
            if (_introTransitionCamera)
            {
                _introTransitionCamera.enabled = false;
            }
            _bossIntroVirtualCamera.enabled = false;
            Camera.main.orthographic = true;
        }
        if (_beforeIntroVirtualCamera)
        {
            _beforeIntroVirtualCamera.enabled = false;
        }
        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            hero.GetComponent<StayOnCamera>().ActiveModifiers.RemoveAll("BossIntroCamera");
        }

        StartBossFightCamera();

        Globals.Instance.GetOldestsPlayedSoundPlayer().PlayStartBoss();
    }

    private void StartBoss()
    {
        if (_closeWhenAllHeroesIn)
        {
            foreach(MapGenerator.RoomEntry entry in GetComponent<MapGenerator.RoomInfo>().GetEntries())
                entry.Close(false, true);
        }

        // Destroying the trigger keeps OnAllHeroesIn from starting the boss a second time.
        GameObjectFactory.Destroy(_startBossTriggerCollider.gameObject);
        // Enemies parented under the level's awake containers are removed so only the boss fight
        // remains.
        if (Globals.Instance.CurrentLevel && Globals.Instance.CurrentLevel.EnemyAwakeParent)
            Globals.Instance.CurrentLevel.EnemyAwakeParent.transform.DestroyAllChildren();
        if (Globals.Instance.CurrentLevel && Globals.Instance.CurrentLevel.EnemyAwakeWithoutActionParent)
            Globals.Instance.CurrentLevel.EnemyAwakeWithoutActionParent.transform.DestroyAllChildren();

        _activersWhenAllHeroesIn.Apply();
        if (_music)
            GlobalSounds.Instance.MusicPlayer.QueuePlay(_music, true);
        _boss.WakeUp();
    }

    public void SetBossFightCameraParameters(Transform positionToFollow, float orthoSize)
    {
        if (!_bossFightVirtualCamera)
            return;
        _bossFightVirtualCamera.m_Lens.OrthographicSize = orthoSize;
        _bossFightVirtualCamera.Follow = positionToFollow;
        _bossFightVirtualCamera.LookAt = positionToFollow;
    }

    public void StartBossFightCamera()
    {
        if (!_bossFightVirtualCamera)
            return;
        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            hero.GetComponent<StayOnCamera>().ActiveModifiers.AddSet(false, "BossFightCamera");
            // The ray indicator width is multiplied by the fight camera's ortho size, e.g. size 5
            // makes it five times wider; the tag lets StopBossFightCamera remove exactly this
            // modifier.
            hero.RayIndicator.WidthMultiplierModifierStack.AddMultiply(_bossFightVirtualCamera.m_Lens.OrthographicSize, "BossFightCamera");
        }
        // Copies the level camera's rotation so the fight view keeps the same angle.
        _bossFightVirtualCamera.transform.rotation = Globals.Instance.CurrentLevel.VirtualCamera.transform.rotation;
        _bossFightVirtualCamera.enabled = true;
    }

    public void StopBossFightCamera()
    {
        if (!_bossFightVirtualCamera)
            return;
        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            hero.GetComponent<StayOnCamera>().ActiveModifiers.RemoveAll("BossFightCamera");
            hero.RayIndicator.WidthMultiplierModifierStack.RemoveAll("BossFightCamera");
        }
        _bossFightVirtualCamera.enabled = false;
    }

    private void OnAllHeroesInStartZone()
    {
        StartBoss();
    }

    /// <summary>
    /// The old clip is dequeued before the new one is queued looping; passing null just dequeues
    /// the current one.
    /// </summary>
    public void SetMusic(AudioClip music)
    {
        if (_music)
            GlobalSounds.Instance.MusicPlayer.Dequeue(_music);
        _music = music;
        if (_music)
            GlobalSounds.Instance.MusicPlayer.QueuePlay(_music, true);
    }
}
