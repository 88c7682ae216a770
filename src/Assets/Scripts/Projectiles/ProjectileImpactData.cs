/*
 * Asset holding the impact and death sounds, pitch, particle prefabs and flags that projectile
 * impacts read through its properties. Whether particles keep their own colour or take the owner's
 * colour is chosen per asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ProjectileImpact", menuName = "ScriptableObjects/ProjectileImpact")]
public class ProjectileImpactData : ScriptableObject
{
    [SerializeField] private AudioClip[] _impactSounds;
    [SerializeField] private AudioClip[] _deathSounds;

    [SerializeField] private Vector2 _pitch = Vector2.one;

    [Tooltip("If you want to keep native particles color or if you want to override it with owner's color.")]
    [SerializeField] private bool _changeColorWithEntityColor = true;

    [SerializeField] private GameObject _particlesPrefab;
    [SerializeField] private GameObject _contactParticlesPrefab;
    [SerializeField] private GameObject _deathParticlePrefab;

    [SerializeField] private bool _ignoreIfNoDamage;

    public AudioClip[] ImpactSounds => _impactSounds;
    public AudioClip[] DeathSounds => _deathSounds;

    public Vector2 Pitch => _pitch;
    
    public bool ChangeColorWithEntityColor => _changeColorWithEntityColor;

    public GameObject ParticlesPrefab => _particlesPrefab;

    public GameObject ContactParticlesPrefab => _contactParticlesPrefab;

    public GameObject DeathParticlesPrefab => _deathParticlePrefab;

    public bool IgnoreIfNoDamage => _ignoreIfNoDamage;
}
