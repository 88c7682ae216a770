/*
 * Periodically heals heroes within a radius of the zone, and optionally revives dead ones. Update
 * accumulates elapsed time. Once that reaches 1 / _healRate seconds, each hero closer than _radius
 * gets life equal to the accumulated time multiplied by _healPerSecond. The timer then resets.
 * When EvenIfDead is set, dead heroes are included and reported as revived by the power parent's
 * hero before being healed. Awake pushes the radius into the visual effect so the visuals match
 * the heal area.
 */
using UnityEngine;

public class HealZone : MonoBehaviour, IHaveColor, IPowerInstance
{
    [SerializeField] private float _radius;
    [SerializeField] private float _healPerSecond = 1;
    /// <summary>
    /// Ticks per second: with 2 a tick happens every 0.5 s. With 0 the threshold becomes infinite,
    /// so healing never happens.
    /// </summary>
    [SerializeField] private float _healRate = 1;
    [SerializeField] private VisualEffectWrapper _visualEffect;
    /// <summary>
    /// Public so a modifier can switch revival on after the zone is instantiated.
    /// </summary>
    [SerializeField] public bool EvenIfDead;
    public GameObject PowerParent { get; private set; }
    private float _time;
    private void Awake()
    {
        _visualEffect.SetFloat("Radius", _radius);
    }
    private void Start()
    {
        _time = 0;
    }

    private void Update()
    {
        _time += Time.deltaTime;
        if (_time >= 1 / _healRate)
        {
            // The list includes dead heroes only when EvenIfDead is set.
            foreach (var hero in Globals.Instance.GetHeroes(EvenIfDead))
            {
                if ((this.transform.position - hero.transform.position).magnitude < _radius)
                {
                    if (EvenIfDead && hero.Health.IsDead)
                    {
                        // The revival is credited to the parent's Hero component, so PowerParent
                        // must have been set through SetPowerParent.
                        HeroRezZone.OnHeroRezBy(hero, new[] { PowerParent.GetComponent<Hero>() });
                    }
                    // The heal uses the actual accumulated time rather than the nominal period.
                    // For example, 1.02 s at 1 per second heals 1.02.
                    hero.Health.AddLife(_time * _healPerSecond, evenIfDead : EvenIfDead);
                }
            }
            _time = 0;
        }
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green.CloneWithAlpha(0.5f);
        Gizmos.DrawSphere(transform.position, _radius);
        Gizmos.DrawSphere(transform.position, 0.1f);
    }

    public void SetColor(ColorInfoData colorInfo)
    {
        _visualEffect.SetVector4("Color", colorInfo.MainColor);
        _visualEffect.SetColor("EmitiveColor", colorInfo.EmitiveColor);
    }

    public Color GetColor() => throw new System.NotImplementedException("Not needed");
    public void SetPowerParent(GameObject parent)
    {
        PowerParent = parent;
        if (parent.TryGetComponent<Hero>(out var hero))
        {
            hero.HeroSoundsPlayer.PlayPowerHeal();
        }
    }
}
