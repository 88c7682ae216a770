/*
 * Asset holding one voice locale's announcer clips and volume multiplier, selected and read by
 * AnnouncerPlayer.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnnouncerSounds", menuName = "ScriptableObjects/Announcer/AnnouncerSounds")]
public class AnnouncerSoundData : ScriptableObject
{
    [SerializeField]
    private VoiceLocale _voiceLocale;
    public VoiceLocale VoiceLocale => _voiceLocale;

    /// <summary>
    /// Multiplied with the announcer and master volume settings whenever a line plays.
    /// </summary>
    public float Volume = 1;
    public AudioClip Selected;
    public AudioClip GunAndDraguns;

    /// <summary>
    /// Indexed directly by PlayDifficulty and PlayBossLevel, so callers' indices must fit these
    /// arrays.
    /// </summary>
    public AudioClip[] Difficulty;
    public AudioClip[] Bosses;

    public AudioClip BossDefeated;

    public AudioClip Continue;

    public AudioClip Victory;

    public AudioClip Defeat;

    public AudioClip Survive;

    public AudioClip KillThemAll;

    public AudioClip Waves;

    public AudioClip Miniboss;

    public AudioClip Succeed;

    public AudioClip FailCoward;

    public AudioClip FailTimeout;

    public AudioClip TheBestPlayerIs;

    /// <summary>
    /// Player1 to Player4 match player indices 0 to 3 in AnnouncerPlayer.
    /// </summary>
    public AudioClip Player1;
    public AudioClip Player2;
    public AudioClip Player3;
    public AudioClip Player4;
    public AudioClip PressStart;

    public AudioClip[] AfterPressStart;

    public AudioClip TrappedChest;
}
