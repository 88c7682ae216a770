/*
 * Turns opening a chest into an enemy wave around the heroes. If the opener passes a chance roll
 * and no wave is running or just ended, it triggers the level's following-heroes wave spawner with
 * _waveInfo, posts a notification and plays sounds. When that wave finishes, OnWaveFinished stamps
 * the time used by the ten-second cooldown and unsubscribes itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

public class ChestWaveTrigger : MonoBehaviour
{
    [SerializeField]
    private Chest _chest;
    [SerializeField]
    private EnemyWaveSpawner.WaveInfo _waveInfo = new EnemyWaveSpawner.WaveInfo
    {
        EnemyPerTick = 3,
        TimeBetweenTicks = 4f,
        RawLevel = 30
    };
    [SerializeField]
    private AudioClip _waveTriggeredSound;

    private void Awake()
    {
        if (!_chest)
        {
            _chest = GetComponent<Chest>();
        }

        _chest.OnOpened += OnOpenChest;
    }

    private void OnDestroy()
    {
        if (_chest)
        {
            _chest.OnOpened -= OnOpenChest;
        }
    }

    private void OnOpenChest(Chest a, GameObject source)
    {
        // Only a Hero opener is rolled: if Compute(1) yields 0.3, the wave is skipped about seven
        // times in ten. Any other source always goes on.
        if (source.TryGetComponent(out Hero hero) &&  Random.value > hero.ChanceToHaveTrapChestModifiers.Compute(1))
        {
            return;   
        }

        var level = Globals.Instance.CurrentLevel;

        if (level.FollowingHeroesWaveSpawner.WaveOnGoing)
        {
            Debug.Log("Don't spawn new wave, one is already on going.");
            return;
        }

        // LastChestWaveTime is set when a chest wave finishes, so a new wave needs more than 10
        // seconds after the previous one ended.
        if (level.LastChestWaveTime != null && Time.time - level.LastChestWaveTime <= 10f)
        {
            Debug.Log("Don't spawn new wave, last wave happened too soon");
            return;
        }

        // Removing the handler first leaves a single subscription even if a chest triggers again
        // before the wave ends.
        level.FollowingHeroesWaveSpawner.OnWaveFinishedEvent -= OnWaveFinished;
        level.FollowingHeroesWaveSpawner.OnWaveFinishedEvent += OnWaveFinished;
        level.FollowingHeroesWaveSpawner.TriggerWave(_waveInfo);

        Globals.Instance.GlobalNotification.Publish(new LocalizedString("Default", "TRAPPED_CHEST_NOTIFICATION"), Color.red, 4f);

        level.UISoundPlayer.PlayImportantSound(_waveTriggeredSound);

        GlobalSounds.Instance.AnnouncerPlayer.PlayTrappedChest();

        // The wave-triggered line waits for the announcer clip plus half a second so that the two
        // sounds do not overlap.
        var totalDuration = GlobalSounds.Instance.AnnouncerPlayer.GetTrappedChestSoundDuration() + 0.5f;
        CoroutineUtils.StartCoroutineDoAfterXSec(this, totalDuration, () =>
        {
            Globals.Instance.GetOldestsPlayedSoundPlayer().PlayWaveTriggered();
        });
    }

    private void OnWaveFinished()
    {
        Globals.Instance.CurrentLevel.LastChestWaveTime = Time.time;
        Globals.Instance.CurrentLevel.FollowingHeroesWaveSpawner.OnWaveFinishedEvent -= OnWaveFinished;
        Globals.Instance.GlobalNotification.Publish(new LocalizedString("Default", "TRAPPED_CHEST_NOTIFICATION_END"), Color.red, 4f);

        Globals.Instance.GetOldestsPlayedSoundPlayer().PlayWaveFinished();
    }

    public void SetRawWaveLevel(int rawLevel)
    {
        _waveInfo.RawLevel = rawLevel;
    }
}
