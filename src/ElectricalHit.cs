/*
 * Chains lightning damage from target to target. ApplyOn damages a first target, sets the layer
 * masks from the attacking team and draws a bolt from the source. At each interval Update jumps to
 * the nearest unseen target in range that no wall hides. It prefers enemy-team colliders and falls
 * back to destructible props. The object destroys itself once the jump count is used up or no
 * target is found.
 */
using System.Collections.Generic;
using System.Linq;
using Stats;
using UnityEngine;

public class ElectricalHit : MonoBehaviour, IHaveColor, IHaveStatsContainer
{
    public StatsContainer StatsContainer { get; set; }
    
    [SerializeField] private GameObject _lightingPrefab = null;
    [SerializeField] private int _propagationCount = 2;
    [SerializeField] private float _damage = 1f;
    [SerializeField] private float _timeBetweenPropagation = 0.25f;
    [SerializeField] private float _timeLightingStayAlive = 1f;
    [SerializeField] private float _radiusPropagation = 0.5f;
    [SerializeField] private ColorInfoData _color = null;

    private int _targetedLayerMask;

    /// <summary>
    /// These are objects already hit or the caster, so the chain never returns to them.
    /// </summary>
    private List<GameObject> _seenTargets = new List<GameObject>();
    private GameObject _target;
    /// <summary>
    /// This keeps the point to search from after the current target has been destroyed.
    /// </summary>
    private Vector3 _lastTargetPosition;
    private Lightning _lastLightning;
    private float _time;
    private int _propagationDone = 0;
    private int _targetedIfNothingLayerMask;
    private const float _lightningFrequency = 0.025f;
    private const float _lightningRadius = 0.2f;
    private const int _lightningSegmentCount = 5;

    private Lightning InstanciateLighting()
    {
        var lighting = GameObjectFactory.Instantiate(_lightingPrefab, transform.position, transform.rotation) ;
        // Each bolt object is destroyed by itself after its stay-alive time, independent of this
        // chain.
        GameObjectFactory.Destroy(lighting, _timeLightingStayAlive);
        var ltg = lighting.GetComponent<Lightning>();
        if (!_color) {
            Debug.LogWarning("No color for electrical hit ?");
        }
        else {
            ltg.SetMaterial(_color.PowerFullLightenMaterial);
        }

        return ltg;
    }
    
    private void InstanciateLighting(GameObject source, GameObject target)
    {
        _lastLightning = InstanciateLighting();
        _lastLightning.Generate(_lightningRadius, _lightningSegmentCount, source, target, _lightningFrequency);
    }

    private void InstanciateLighting(Vector3 startPosition, GameObject target)
    {
        _lastLightning = InstanciateLighting();
        _lastLightning.Generate(_lightningRadius, _lightningSegmentCount, startPosition, target, _lightningFrequency);
    }
    
    /// <summary>
    /// Records the target, draws a bolt on it and, if it has Health, removes life. It then passes
    /// the damage actually received to any impact handler.
    /// </summary>
    private void SetTarget(GameObject target)
    {
        _target = target;
        _seenTargets.Add(target);
        InstanciateLighting(target, target);
        if (target.TryGetComponent(out Health damageable)) {
            var receivedDamage = damageable.RemoveLife(this, _damage);
            
            if (target.TryGetComponent(out ProjectileImpactHandler handler)) {
                handler.OnContact(gameObject, _target.transform.position, receivedDamage);
            }
        }
    }

    public void SetSourceTeamMask(Team sourceTeam)
    {
        // 1 << layer turns a layer index into a single-bit mask for the physics queries.
        _targetedIfNothingLayerMask = 1 << Globals.DestructiblePropsLayer;
        _targetedLayerMask = 1 << sourceTeam.GetOtherTeamLayer();
    }

    public void ApplyOn(Vector3 sourcePosition, GameObject other, Team sourceTeam)
    {
        SetTarget(other);
        SetSourceTeamMask(sourceTeam);
        InstanciateLighting(sourcePosition, other);
    }

    public void ApplyOn(GameObject source, GameObject other, Team sourceTeam)
    {
        // Marking the caster as seen keeps the chain from jumping back onto it.
        _seenTargets.Add(source);
        SetTarget(other);
        SetSourceTeamMask(sourceTeam);
        InstanciateLighting(source, other);
    }

    private void Destroy()
    {
        GameObjectFactory.Destroy(gameObject);
    }

    private void Update()
    {
        // With a count of 2, jumps happen at about 0.25 s and 0.5 s, and the next frame destroys
        // the object, so up to three targets are hit.
        if (_propagationDone >= _propagationCount) {
            Destroy();
            return;
        }

        if (_target) {
            _lastTargetPosition = _target.transform.position;
        }
        
        _time += Time.deltaTime;

        if (_time >= _timeBetweenPropagation)
        {
            // Resetting to zero rather than subtracting the interval drops any overshoot from the
            // frame.
            _time = 0;
            _propagationDone++;
            // Find new target
            var colliders = Physics.OverlapSphere(_lastTargetPosition, _radiusPropagation, _targetedLayerMask,
                QueryTriggerInteraction.Collide);

            if (!colliders.Any())
            {
                // Props are only searched when no enemy is in range, and this search ignores
                // trigger colliders.
                colliders = Physics.OverlapSphere(_lastTargetPosition, _radiusPropagation, _targetedIfNothingLayerMask,
                    QueryTriggerInteraction.Ignore);
            }

            // Unseen candidates pass a wall check between positions at height 0.25, and the
            // closest one to the last target position is chosen.
            var target = colliders.Where(c => !_seenTargets.Contains(c.gameObject))
                .Where(c => !RayCastUtils.IsThereAnObjectBetweenTwoPos(c.transform.position.WithY(0.25f),
                    _lastTargetPosition.WithY(0.25f), Globals.WallMask))
                .OrderBy(c => (_lastTargetPosition - c.transform.position).magnitude).FirstOrDefault()?.gameObject;

            if (!target)
            {
                Destroy();
            }
            else
            {
                if (_target) {
                    InstanciateLighting(_target, target);
                }
                else {
                    // If the previous target is gone, the bolt starts from where the last bolt
                    // ended, or else from the last known position.
                    InstanciateLighting(_lastLightning ? _lastLightning.GetEndPosition() : _lastTargetPosition, target);
                }
                SetTarget(target);
            }
        }
    }

    public void SetColor(ColorInfoData colorInfo)
    {
        _color = colorInfo;
    }

    public Color GetColor()
    {
        // This needs a color to have been assigned, and it reads its main color.
        return _color.MainColor;
    }

    public void SetDamage(float damage)
    {
        _damage = damage;
    }
}
