/*
 * Holds optional explosion settings that Explosable.SetExplosableData layers over a component's
 * own values. Numeric and boolean entries are nullable, so an unset entry leaves the component's
 * value alone, and unassigned references or an empty shake key change nothing either.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ExplosableData", menuName = "ScriptableObjects/ExplosableData")]
public class ExplosableData : ScriptableObject
{
    /// <summary>
    /// Starts unset, so a new asset overrides nothing until a value is entered.
    /// </summary>
    [SerializeField] private SN<float> _radius = (SN<float>)default(float?);
    public float? Radius => _radius;
    [SerializeField] private SN<float> _centerDamage = (SN<float>)default(float?);
    /// <summary>
    /// Exposed as SN&lt;float&gt; rather than float?, so callers check HasValue and read Value.
    /// </summary>
    public SN<float> CenterDamage => _centerDamage;
    [SerializeField] private SN<float> _edgeDamage = (SN<float>)default(float?);
    public float? EdgeDamage => _edgeDamage;

    [SerializeField] private AudioClip _explosionSound;

    public AudioClip ExplosionSound => _explosionSound;

    [SerializeField] private SN<float> _volume;

    public float? Volume => _volume;

    [SerializeField] private GameObject _explosionDecalsPrefab;

    public GameObject ExplosionDecalsPrefab => _explosionDecalsPrefab;

    [SerializeField] private SN<bool> _explodeOnDeath;

    public bool? ExplodeOnDeath => _explodeOnDeath;

    [SerializeField] public GameObject _explosionEffect;
    
    public GameObject ExplosionEffect => _explosionEffect;

    [SerializeField] private SN<float> _shakeCameraRatio = (SN<float>)default(float?);
    
    public float? ShakeCameraRatio => _shakeCameraRatio;
    
    [SerializeField] private string _shakeCameraKey;
    
    public string ShakeCameraKey => _shakeCameraKey;
}
