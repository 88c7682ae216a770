/*
 * Dragun boss built on the attack-AI boss: waking sets the intro animator bool and ends the entry
 * animation 4 seconds later, and the bool is cleared when attacks begin. It records the last
 * attack and the last weapon attack so attacks can adjust their priority. It also turns on random
 * attack zones, in a number set by remaining health, and swaps the portal material. On death it
 * plays particles and an explosion sound, then deactivates itself.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class DragunBoss : BossWithAttackAI<DragunBoss>
{
    public const string AnimationIddleEventKeyName = "Iddle";
    
    [SerializeField] private DragunZoneAttack[] _attackZones;

    [Header("Portal material change")]
    [SerializeField] private Renderer _portal;
    [SerializeField] private Material _imuneMaterial;
    private Material _normalMaterial;
    
    [SerializeField] private ParticleSystem _deathParticleSystem;
    
    [SerializeField] private AudioClip _deathExplosionSound;

    private BossAttackAI<DragunBoss> _lastAttack;
    private BossAttackAI<DragunBoss> _lastWeaponAttack;
    public BossAttackAI<DragunBoss> LastAttack => _lastAttack;
    public BossAttackAI<DragunBoss> LastWeaponAttack => _lastWeaponAttack;

    protected override void Awake()
    {
        base.Awake();
        // Keeps the portal's starting material so SetPortalMaterialToNormal can restore it.
        _normalMaterial = _portal.sharedMaterial;
    }

    public override void WakeUp()
    {
        base.WakeUp();

        AnimatorWrapper.SetBool("intro", true);

        CoroutineUtils.StartCoroutineDoAfterXSec(this, 4, () =>
        {
            SetAnimationEntryFinished();
        });
    }

    protected override void SetAttacking()
    {
        base.SetAttacking();
        
        AnimatorWrapper.SetBool("intro", false);
    }

    protected override void SetDead()
    {
        base.SetDead();
        _deathParticleSystem.Play();
        
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_deathExplosionSound, null, 1f);
    }
    
    protected override void SetFinalDead()
    {
        base.SetFinalDead();
        gameObject.SetActive(false);
    }

    public void ActivateAttackZones()
    {
        // Health above 0.8 gives no zone, above 0.4 one, and above 0 two: at 0.5 one zone is
        // turned on, at 0.3 two. Zones are drawn without repeats from a copy, and zones that are
        // already active are not turned off here.
        int nbZones = 0;
        float healthRatio = Health.GetRatio();
        if (healthRatio > 0.8f)
        {
            nbZones = 0;
        }
        else if (healthRatio > 0.4f)
        {
            nbZones = 1;
        }
        else if (healthRatio > 0f)
        {
            nbZones = 2;
        }
        
        var zones = _attackZones.CloneCollection().ToList();
        for (int i = 0; i < nbZones; i++)
        {
            if (!zones.Any())
            {
                Debug.LogWarning($"No enough zones to enable. (need {nbZones} zone, only have {_attackZones.Length})");
                break;
            }
            zones.TakeOneRandomThenRemoveIt().gameObject.SetActive(true);
        }
    }

    public void DeactivateAttackZones()
    {
        foreach (DragunZoneAttack attack in _attackZones)
        {
            attack.gameObject.SetActive(false);
        }
    }

    public void SetPortalMaterialToNormal()
    {
        _portal.sharedMaterial = _normalMaterial;
    }

    public void SetPortalMaterialToImune()
    {
        _portal.sharedMaterial = _imuneMaterial;
    }

    public bool IsWeaponAttack(BossAttackAI<DragunBoss> bossAttackAI)
    {
        if (!bossAttackAI)
        {
            return false;
        }

        System.Type type = bossAttackAI.GetType();
        
        // Matches exact types only, so subclasses of these three attacks do not count.
        return type == typeof(DragunSniperAttackAI) || type == typeof(DragunGatlingAttackAI) || type == typeof(DragunShotGunAttackAI);
    }

    protected override void SetCurrentAttack(BossAttackAI<DragunBoss> attackAI)
    {
        // The base class clears its current attack without calling this method, so LastAttack
        // still holds the previous attack after that attack finishes.
        _lastAttack = attackAI;
        if (IsWeaponAttack(attackAI))
        {
            _lastWeaponAttack = attackAI;
        }
        base.SetCurrentAttack(attackAI);
    }
}
