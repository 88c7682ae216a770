/*
 * Deals a one-shot area blast. Explode collects the colliders in a sphere and skips itself,
 * ignored objects, anything behind a wall and same-team targets. Objects with Health take damage
 * that falls off from center to edge, and rigidbodies are pushed; then effects, sound, camera
 * shake, decals and an optional object are spawned. Settings come from serialized fields, which an
 * ExplosableData asset can overwrite in Awake and Initialize, SetDamage or CopyValueOf can change
 * later. An explosion starts from a direct call, from death when _explodeOnDeath is set, or from
 * an animation key time reported by the AnimationStateEventManager. Attached ExplosableModifier
 * components are bound in Awake and get hooks before and after each target's damage and once after
 * the blast, before the optional self-destruction.
 */
using System;
using System.Collections.Generic;
using Modifiers;
using NaughtyAttributes;
using Stats;
using UnityEngine;
using Random = UnityEngine.Random;

public class Explosable : MonoBehaviour, IHaveStatsContainer
{
    [SerializeField] private float _radius = 1f;
    public float Radius => _radius;
    [SerializeField] private float _centerDamage = 1f;
    [SerializeField] private float _edgeDamage = 1f;
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private ExplosableData _explosableData;
    [SerializeField] private Animator _animator;
    [SerializeField] private AnimationStateEventManager _animationStateEventManager;
    [SerializeField] private bool _autoDestroy = true;

    private const string ExplodeTriggerName = "Explode";

    [SerializeField] private AudioClip _explosionSound;
    [SerializeField] private float _volume = 1f;
    [SerializeField] private GameObject _explosionDecalsPrefab;
    [SerializeField] private bool _explodeOnDeath;
    [SerializeField] private GameObject _explosionEffect;
    [SerializeField] private List<ExplosableModifier> _modifiers = new List<ExplosableModifier>();
    [Header("Shake")] 
    [SerializeField] [Tooltip("damage to amplitude shake ratio")] private float _shakeCameraRatio = 0.25f;
    /// <summary>
    /// Each damage value computed in Explode passes through this stack before Health.RemoveLife;
    /// CopyValueOf does not copy it.
    /// </summary>
    public Modifiers.ModifierStack<float> DamageMultiplierModifiers = new Modifiers.ModifierStack<float>();
    [SerializeField] public string ShakeCameraKey; 
    [SerializeField] private GameObject _toInstanciateOnExplosion;
    
    public StatsContainer StatsContainer { get; set; }
    
    /// <summary>
    /// Raised once per damaged Health with the amount RemoveLife reported, after the modifiers'
    /// OnDamageDealtTo.
    /// </summary>
    public event Action<Explosable, GameObject, float> OnDamageDealt;

    // can be null
    private List<GameObject> _toIgnore;

    private void Awake()
    {
        // The asset is applied first so the _explodeOnDeath check below sees its value; only
        // fields the asset sets replace the inspector values.
        if (_explosableData)
        {
            this.SetExplosableData(_explosableData);
        }
        
        // An Explode key time in the animation then calls OnAttackTime, which is how
        // ExplodeWithAnimationIfPossible ends in an explosion.
        _animationStateEventManager?.RegisterKeyTime(ExplodeTriggerName, OnAttackTime);

        if (this.TryGetComponent(out Health health))
        {
            // The flag is read at death time, so SetExploseOnDeath can still switch this behaviour
            // after Awake.
            health.OnLastLifeRemoved += this.OnLastLifeRemoved;
        }
        else if(_explodeOnDeath)
        {
            Debug.LogError($"({GameObjectUtils.GetFullPath(this.gameObject)}) _explodeOnDeath but no health?");
        }
        
        // Modifiers need their back-reference before any hook runs; ExplosableEntityModifier reads
        // StatsContainer through it.
        foreach (ExplosableModifier modifier in _modifiers)
        {
            modifier.SetExplosable(this);
        }

        // This only warns: damage still interpolates toward the larger edge value, so farther
        // targets would take more.
        if (_edgeDamage > _centerDamage)
        {
            Debug.LogWarning("Edge damage > center damage ?");
        }
    }

    /// <summary>
    /// Overwrites a field only where the asset provides one: nullable numbers and flags when they
    /// hold a value, object references when assigned, the shake key when non-empty; every other
    /// field keeps its current value.
    /// </summary>
    public void SetExplosableData(ExplosableData explosableData)
    {
        if (explosableData.Radius is not null)
        {
            _radius = explosableData.Radius.Value;
        }

        if (explosableData.CenterDamage.HasValue)
        {
            _centerDamage = explosableData.CenterDamage.Value;
        }

        if (explosableData.EdgeDamage is not null)
        {
            _edgeDamage = explosableData.EdgeDamage.Value;
        }

        if (explosableData.ExplosionSound)
        {
            _explosionSound = explosableData.ExplosionSound;
        }

        if (explosableData.Volume is not null)
        {
            _volume = explosableData.Volume.Value;
        }

        if (explosableData.ExplosionDecalsPrefab)
        {
            _explosionDecalsPrefab = explosableData.ExplosionDecalsPrefab;
        }

        if (explosableData.ExplodeOnDeath is not null)
        {
            _explodeOnDeath = explosableData.ExplodeOnDeath.Value;
        }

        if (explosableData.ExplosionEffect)
        {
            _explosionEffect = explosableData.ExplosionEffect;
        }
        
        if (explosableData.ShakeCameraRatio is not null)
        {
            _shakeCameraRatio = explosableData.ShakeCameraRatio.Value;
        }
        
        if (!string.IsNullOrEmpty(explosableData.ShakeCameraKey))
        {
            this.ShakeCameraKey = explosableData.ShakeCameraKey;
        }
    }

    private void OnDestroy()
    {
        _animationStateEventManager?.UnregisterKeyTime(ExplodeTriggerName, OnAttackTime);

        if (this.TryGetComponent(out Health health))
        {
            health.OnLastLifeRemoved -= this.OnLastLifeRemoved;
        }
    }
    
    private void OnLastLifeRemoved(Health _, Component __)
    {
        if (_explodeOnDeath)
        {
            this.Explode();
        }
    }

    /// <summary>
    /// Order matters: targets are processed first, then visuals and sound, then each modifier's
    /// OnExplode, and destruction comes last so the modifiers still run on a live object.
    /// </summary>
    public void Explode()
    {
        // With no HaveTeam in the parents this is null, which turns off the team filter below.
        Team? myTeam = this.GetComponentInParent<HaveTeam>()?.Team;
        Collider[] colliders = Physics.OverlapSphere(this.transform.position, _radius);
        
        // The loop runs per collider, so an object with several colliders in range is damaged and
        // pushed once per collider.
        foreach (Collider col in colliders)
        {
            // Line of sight is tested at height 0.25 on both ends against Globals.WallMask; a
            // blocked target gets neither damage nor push.
            if (col.gameObject == this.gameObject ||
                _toIgnore?.Contains(col.gameObject) == true ||
                RayCastUtils.IsThereAnObjectBetweenTwoPos(this.transform.position.WithY(0.25f), col.transform.position.WithY(0.25f), Globals.WallMask))
            {
                continue;
            }
            
            if (col.TryGetComponent(out Health health))
            {
                Team? colTeam = col.GetComponent<HaveTeam>()?.Team;
                // Skipped only when both sides have a team and the teams match; a target without
                // HaveTeam is always hit.
                if (myTeam != null && colTeam != null && myTeam == colTeam)
                {
                    continue;
                }
                
                foreach (ExplosableModifier modifier in _modifiers)
                {
                    modifier.BeforeDealingDamageTo(health.gameObject);
                }
                
                float distance = transform.GetDistanceWithSameY(col.transform);
                // Mathf.Lerp clamps its factor to 0..1, so a collider whose center lies beyond
                // _radius takes edge damage. Example: center 10, edge 2, radius 4 and distance 2
                // give factor 0.5 and 6 damage.
                float damageDealt = Mathf.Lerp(_centerDamage, _edgeDamage, distance / _radius);
                damageDealt = DamageMultiplierModifiers.Compute(damageDealt, true);
                // From here on, RemoveLife's return value, not the requested amount, goes to the
                // modifiers, the event and the impact handler.
                float realDealtDamaged = health.RemoveLife(this, damageDealt);

                foreach (ExplosableModifier modifier in _modifiers)
                {
                    modifier.OnDamageDealtTo(health.gameObject, realDealtDamaged);                    
                }
                this.OnDamageDealt?.Invoke(this, health.gameObject, realDealtDamaged);
                if (col.gameObject.TryGetComponent(out ProjectileImpactHandler projectileImpactHandler))
                {
                    projectileImpactHandler.OnContact(this.gameObject, col.transform.position, realDealtDamaged);
                }
            }
            
            // Any rigidbody, with or without Health, gets a fixed impulse of 5 with upwards
            // modifier 2 over _radius; same-team Health holders were skipped above and are not
            // pushed.
            if (col.TryGetComponent(out Rigidbody rig))
            {
                float force = 5f;
                if (force >= 0.25f)
                {
                    rig.AddExplosionForce(force, this.transform.position, _radius, upwardsModifier: 2f, ForceMode.Impulse);
                }
            }
        }
        
        if (_explosionEffect)
        {
            GameObject particles = GameObjectFactory.Instantiate(_explosionEffect, transform.position, Quaternion.identity,
                Globals.Instance.CurrentLevel.ParticlesParent);
            // ExplosionParticles tints and sizes itself from color and radius; any other effect is
            // only scaled by the radius.
            if (particles.TryGetComponent(out ExplosionParticles explosionParticles))
            {
                explosionParticles.Initialize(_color, _radius);
            }
            else
            {
                particles.transform.localScale *= _radius;
            }
        }
        
        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_explosionSound, this.transform.position, volume: _volume);

        // Shake happens when no hero center is known or the blast is within 5 units of it. The
        // amplitude is _centerDamage * _shakeCameraRatio * 0.1, so 20 damage at ratio 0.25 shakes
        // at 0.5.
        Vector3? center = Globals.Instance.GetAliveHeroesCenterPosition();
        // ReSharper disable once PossibleInvalidOperationException
        if (center is null || (this.transform.position - center.Value).magnitude <= 5f)
        {
            Globals.Instance.CameraShaker?.Shake(_centerDamage * _shakeCameraRatio * 0.1f, 1f, 0f, 0.75f, this.ShakeCameraKey);
        }

        if (_explosionDecalsPrefab)
        {
            // Decals go under the room containing the blast point, keep the prefab's own Y and are
            // scaled by _radius on X and Z.
            Transform parent = Globals.Instance.GetRoomTransformAtPosition(this.transform.position, Globals.Instance.CurrentLevel.DecalsParent);
            GameObject decals = GameObjectFactory.Instantiate(_explosionDecalsPrefab, transform.position.WithY(_explosionDecalsPrefab.transform.position.y), transform.rotation, parent);
            decals.transform.localScale = new Vector3(_radius, decals.transform.localScale.y, _radius);
        }
        
        if(_toInstanciateOnExplosion)
        {
            GameObjectFactory.Instantiate(_toInstanciateOnExplosion,
                this.transform.position.WithY(_toInstanciateOnExplosion.transform.position.y),
                Quaternion.identity, Globals.Instance.CurrentLevel.NoRoomParent);
        }
        
        foreach (ExplosableModifier modifier in _modifiers)
        {
            modifier.OnExplode();                    
        }

        if (_autoDestroy)
        {
            GameObjectFactory.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// With an animator the blast is deferred: the trigger must reach a key time that
    /// AnimationStateEventManager reports to OnAttackTime. Without one it explodes at once.
    /// </summary>
    public void ExplodeWithAnimationIfPossible()
    {
        if (_animator)
        {
            _animator.SetTrigger(ExplodeTriggerName);
        }
        else
        {
            Explode();
        }
    }

    /// <summary>
    /// Copies settings and references, so the animator objects and the modifier list are shared
    /// with the source. Each modifier is then rebound, so its Explosable points here. The
    /// spawn-on-explosion object, the damage multiplier stack, the ignore list and StatsContainer
    /// are not copied.
    /// </summary>
    public void CopyValueOf(Explosable explosable)
    {
        _radius = explosable._radius;
        _centerDamage = explosable._centerDamage;
        _edgeDamage = explosable._edgeDamage;
        _color = explosable._color;
        _animator = explosable._animator;
        _animationStateEventManager = explosable._animationStateEventManager;
        _autoDestroy = explosable._autoDestroy;
        _explosionSound = explosable._explosionSound;
        _volume = explosable._volume;
        _explosionDecalsPrefab = explosable._explosionDecalsPrefab;
        _explodeOnDeath = explosable._explodeOnDeath;
        _explosionEffect = explosable._explosionEffect;
        _modifiers = explosable._modifiers;
        _shakeCameraRatio = explosable._shakeCameraRatio;
        this.ShakeCameraKey = explosable.ShakeCameraKey;
        _modifiers = explosable._modifiers;
        
        foreach (ExplosableModifier modifier in _modifiers)
        {
            modifier.SetExplosable(this);
        }
    }

    /// <summary>
    /// Radius, damages and color are always overwritten, and the default color is transparent
    /// black; sound and decal prefab are replaced only when given.
    /// </summary>
    public void Initialize(float radius, float centerDamage, float edgeDamage, Color color = default, AudioClip explosionSound = null, GameObject explosionDecalsPrefab = null)
    {
        _radius = radius;
        _centerDamage = centerDamage;
        _edgeDamage = edgeDamage;
        _color = color;
        if (explosionSound)
        {
            _explosionSound = explosionSound;
        }

        if (explosionDecalsPrefab)
        {
            _explosionDecalsPrefab = explosionDecalsPrefab;
        }
    }

    /// <summary>
    /// The radius stays as it is; the new values are read at the next Explode.
    /// </summary>
    public void SetDamage(float centerDamage, float edgeDamage)
    {
        _centerDamage = centerDamage;
        _edgeDamage = edgeDamage;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red.CloneWithAlpha(0.25f);
        Gizmos.DrawSphere(this.transform.position, _radius);
    }

    public void OnAttackTime(string timeKey)
    {
        this.Explode();
    }

    public void SetExploseOnDeath(bool exploseOnDeath)
    {
        _explodeOnDeath = exploseOnDeath;
    }

    /// <summary>
    /// The list is created on first use; adding an object twice does no harm because Explode only
    /// checks Contains.
    /// </summary>
    public void AddToIgnore(GameObject target)
    {
        _toIgnore ??= new List<GameObject>();
        _toIgnore.Add(target);
    }
}
