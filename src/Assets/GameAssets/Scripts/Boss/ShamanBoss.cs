/*
 * Drives the shaman boss through a scripted intro and then attack phases in which totems are
 * placed on its socles. WakeUp starts the intro animation after a delay. The animation's "Start"
 * key time shows the intro lightnings, splits the props and ends the entry. SetAttacking then
 * removes those lightnings and turns normal positioning back on. The boss keeps the list of live
 * totems, announces each new one through OnPutNewTotem, shares its lightning audio source with
 * totems through a play count, and kills every socle's totem when it dies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShamanBoss : BossWithAttackAI<ShamanBoss>
{
    [Header("Intro")]
    [SerializeField] private float _introDelayBeforeMagicAttack = 2f;
    [SerializeField] private string _magicAttackTriggerName = "IntroMagicZoneAttack";
    [SerializeField] private GameObject _lightningsParent;
    [SerializeField] private MeshSplitter[] _meshesToSplit;
    [SerializeField] private AudioClip _explosionSound;
    [Header("Attack")]
    [SerializeField] private TotemSocle[] _totemSocles;
    [SerializeField] private GameObject[] _totemPrefab;
    [SerializeField] private PositionStaysAt _positionStayAtAnimation;
    [SerializeField] private AudioSource _lightningAudioSource;
    /// <summary>
    /// Number of PlayLightningSound calls not yet matched by StopLighningSound.
    /// </summary>
    private int _lightningSoundPlayCount;

    private List<ShamanTotem> _totems;

    public TotemSocle[] TotemSocles => _totemSocles;
    public GameObject[] TotemPrefabs => _totemPrefab;
    /// <summary>
    /// One balancer instance for the boss, shared by every wolf totem it places.
    /// </summary>
    public EnemyLevelBalancer WolfTotemEnemyBalancer { get; private set; }

    public event Action<ShamanTotem> OnPutNewTotem;

    protected override void Awake()
    {
        base.Awake();

        WolfTotemEnemyBalancer = new EnemyLevelBalancer();
        _totems = new List<ShamanTotem>();

        // Socles must know the boss before any totem is put on them, because TotemSocle.PutTotem
        // hands this boss to the new totem.
        foreach (TotemSocle totemSocle in _totemSocles)
        {
            totemSocle.SetBoss(this);
        }

        _lightningSoundPlayCount = 0; //ref counting since this value might never get to 0 when a player disconnects (would cause infinite sound)
    }

    public override void WakeUp()
    {
        base.WakeUp();

        AnimationEvents.RegisterKeyTime(_magicAttackTriggerName, OnAttackKeyTime);

        CoroutineUtils.StartCoroutineDoAfterXSec(this, _introDelayBeforeMagicAttack, () =>
        {
            AnimatorWrapper.SetBool(_magicAttackTriggerName, true);
        });
        _positionStayAtAnimation.enabled = false;

        //Changing the color of the lightnings
        Material lightningMaterial = GetColorInfo().LightenMaterial;
        Lightning[] lightnings = _lightningsParent.GetComponentsInChildren<Lightning>();
        foreach (Lightning lightning in lightnings)
        {
            lightning.SetMaterial(lightningMaterial);
        }
    }

    private void OnAttackKeyTime(string keyName)
    {
        if (keyName == "Start")
        {
            _lightningsParent.SetActive(true);
            _lightningAudioSource.Play();
            ExplodeProps();
            SetAnimationEntryFinished();
        }
    }

    private void ExplodeProps()
    {
        foreach (MeshSplitter meshSplitter in _meshesToSplit)
        {
            // Null entries and splitters that were already destroyed fail Unity's object bool test
            // and are skipped.
            if (meshSplitter)
            {
                meshSplitter.Split();
            }
        }

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_explosionSound);
    }

    protected override void SetAttacking()
    {
        base.SetAttacking();

        // Ends the intro visuals: the intro lightnings are destroyed, their sound stops and the
        // intro animation flag is cleared.
        GameObjectFactory.Destroy(_lightningsParent);
        _lightningAudioSource.Stop();
        AnimatorWrapper.SetBool(_magicAttackTriggerName, false);
        _positionStayAtAnimation.enabled = true;
    }

    protected override void OnDie(Health h, Component c)
    {
        base.OnDie(h, c);
        Movable.ResetMovement();
        DeactivateNavMeshAgent();

        foreach (TotemSocle socle in _totemSocles)
        {
            if (socle.Totem)
            {
                // Each remaining totem is killed with the boss given as the source of its death.
                socle.Totem.GetComponent<Health>().SetDead(this);
            }
        }
    }

    public IEnumerable<ShamanTotem> GetShamanTotems()
    {
        return _totems;
    }

    public void AddTotem(ShamanTotem shamanTotem)
    {
        _totems.Add(shamanTotem);
        // The event is raised after the totem joins the list, so handlers also find it through
        // GetShamanTotems.
        OnPutNewTotem?.Invoke(shamanTotem);
    }

    public void RemoveTotem(ShamanTotem shamanTotem)
    {
        _totems.Remove(shamanTotem);
    }

    public void PlayLightningSound()
    {
        _lightningSoundPlayCount++;
        _lightningAudioSource.Play();
    }

    public void StopLighningSound()
    {
        _lightningSoundPlayCount--;
        // The sound stops only when every play has been matched. Example: two electrical totems
        // raise the count to 2; the first EndPower lowers it to 1 and the sound continues; the
        // second lowers it to 0 and stops it. The <= test also stops it if the count has gone
        // below zero.
        if (_lightningSoundPlayCount <= 0)
        {
            _lightningAudioSource.Stop();
        }
    }
}
