/*
 * Drives the boss room's UI from the boss's lifecycle events. The intro activators run during the
 * entry animation, and the boss name is shown at its end. The health bar appears when attacks
 * start, a defeat panel with sounds appears a delay after death begins, and the chest panel
 * replaces it once the boss is dead. Awake resets all of this to hidden and subscribes to the
 * boss, so _bossRoom and its Boss must be assigned by then; OnDestroy removes the same five
 * handlers.
 */
using TMPro;
using UnityEngine;

public class BossRoomUI : MonoBehaviour
{
    [SerializeField] private BossRoom _bossRoom;
    [SerializeField] private TMP_Text _bossNameText;
    [SerializeField] private TMP_Text _bossDefeatedText;
    [SerializeField] private bool _uppercaseFont;
    [SerializeField] private HealthIndicator _healthIndicator;
    [SerializeField] private GameObject _bossDefeatedPanel;
    [SerializeField] private AudioClip _onDisplayDefeatedPanelSound;
    [SerializeField] private GameObject _chestUIPanel;

    [Header("Boss intro")]
    [SerializeField, Tooltip("Will be apply when the intro starts")] private GameObjectsActiver _introBossActivers;
    [SerializeField, Tooltip("Will be apply when want to display the boss's name, and disable at the end of it")] 
    private GameObjectsActiver _endIntroBossActivers;
    [SerializeField] private TMP_Text _introBossNameText;

    private void Awake()
    {
        if (_healthIndicator)
        {
            _healthIndicator.gameObject.SetActive(false);
        }

        // Revert puts both activator sets in their inactive state, so the intro only shows once
        // the boss's entry animation starts.
        _introBossActivers.Revert();
        _endIntroBossActivers.Revert();
        _chestUIPanel.SetActive(false);
        _bossNameText.text = "";
        _introBossNameText.text = "";
        // The name and defeated texts both take the intro text's font, keeping the three labels
        // matched.
        _bossNameText.font = _introBossNameText.font;
        _bossDefeatedText.font = _introBossNameText.font;
        if (_uppercaseFont)
        {
            // Bitwise OR adds upper-case to the font style the text already has instead of
            // replacing it.
            _bossDefeatedText.fontStyle |= FontStyles.UpperCase;
        }

        _bossRoom.Boss.OnStartEntryAnimation += OnStartEntryAnimation;
        _bossRoom.Boss.OnStartEndEntryAnimation += OnStartEndAnimation;
        _bossRoom.Boss.OnStartAttacks += OnBossAttackStarted;
        _bossRoom.Boss.OnStartDeath += OnBossStartDeath;
        _bossRoom.Boss.OnDead += OnBossDead;
    }

    private void OnDestroy()
    {
        if (_bossRoom && _bossRoom.Boss)
        {
            _bossRoom.Boss.OnStartEntryAnimation -= OnStartEntryAnimation;
            _bossRoom.Boss.OnStartEndEntryAnimation -= OnStartEndAnimation;
            _bossRoom.Boss.OnStartAttacks -= OnBossAttackStarted;
            _bossRoom.Boss.OnStartDeath -= OnBossStartDeath;
            _bossRoom.Boss.OnDead -= OnBossDead;
        }
    }

    private void OnStartEntryAnimation()
    {
        _introBossActivers.Apply();
    }

    private void OnStartEndAnimation()
    {
        _endIntroBossActivers.Apply();
        if (_introBossNameText)
        {
            _introBossNameText.SetLocalizedString(_bossRoom.Boss.DisplayName);
        }
    }

    private void OnBossAttackStarted()
    {
        // Attacks starting ends the intro, so both activator sets are reverted before the health
        // bar is shown.
        _introBossActivers.Revert();
        _endIntroBossActivers.Revert();
        // The boss name and health are only set when a health indicator is assigned.
        if (_healthIndicator)
        {
            _healthIndicator.gameObject.SetActive(true);
            _bossNameText.SetLocalizedString(_bossRoom.Boss.DisplayName);
            _healthIndicator.SetHealth(_bossRoom.Boss.Health);
        }
    }

    private void OnBossStartDeath()
    {
        if (_healthIndicator)
        {
            _healthIndicator.gameObject.SetActive(false);
        }

        // Inserts the boss name as the bossName parameter of the defeated text's existing
        // localized string.
        _bossDefeatedText.GetLocalizedString().AddOrSetParameter("bossName", _bossRoom.Boss.DisplayName);
        
        // sec is 1 multiplied by Time.timeScale, so a time scale of 0.5 gives 0.5 and a time scale
        // of 2 gives 2.
        float sec = 1f * Time.timeScale;
        this.StartCoroutineDoAfterXSec(sec,
            () =>
            {
                _bossDefeatedPanel.SetActive(true);
                Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_onDisplayDefeatedPanelSound);
                GlobalSounds.Instance.AnnouncerPlayer.PlayBossDefeated();
            });
    }

    private void OnBossDead()
    {
        // Death completing swaps the defeated panel for the chest panel, which Awake kept hidden
        // until now.
        _bossDefeatedPanel.SetActive(false);
        _chestUIPanel.SetActive(true);
    }
}
