/*
 * Draws electric arcs around a circle fence and sets up periodic electrical damage to enemies
 * inside it. Initialize must run after the fence's PowerParent is set, because it reads the
 * parent's colors and Hero. It builds two rings of stationary lightning segments. It then
 * configures the ElectricalHitArroundEnemies component with ranges from the fence radius, the
 * damage value, the hero's stats and colors, and a link to the ranged weapon damage.
 */
using UnityEngine;

public class FenceElectricalDamageModifier : MonoBehaviour, ICircleFenceModifier
{
    [SerializeField] private float _damage = 0.5f;
    [SerializeField] private ElectricalHitArroundEnemies _electricalHitArroundEnemies;
    [SerializeField] private GameObject _stationayLightningPrefab;
    private CircleFence _circleFence;
    public void Initialize(CircleFence parent)
    {
        _circleFence = parent;
        var lightenMaterial = _circleFence.PowerParent.GetComponent<IHaveColorInfoData>().GetColorInfoData().LightenMaterial;
        int lineCount = 2;
        float radius = parent.Radius;
        for (int line = 0; line < lineCount; line++)
        {
            // The integer Range excludes its upper bound, so each ring has 4 to 6 segments.
            int electricCount = UnityEngine.Random.Range(4, 7);
            float angle = UnityEngine.Random.Range(0f, 360f);
            // Segments split the full circle evenly: with 5 segments each spans 72°, starting at a
            // random angle, so the two rings do not line up.
            float area = 360f / electricCount;
            for (int index = 0; index < electricCount; index++)
            {
                var lightning = GameObjectFactory.Instantiate(_stationayLightningPrefab, transform).GetComponent<Lightning>();
                lightning.SetMaterial(lightenMaterial);
                float localAngle = angle + index * area;
                // Endpoints lie on the fence radius around this object's position, at a height of
                // 0.2.
                Vector3 start = transform.position + Vector2Utils.FromAngle(localAngle, radius).ToVector3WithY(0.2f);
                Vector3 end = transform.position + Vector2Utils.FromAngle(localAngle + area, radius).ToVector3WithY(0.2f);
                lightning.Generate(0.2f, 4, start, end, 0.1f);
            }
        }
        var hero = parent.PowerParent.GetComponent<Hero>();
        _electricalHitArroundEnemies.SetSpawnRange(_circleFence.Radius);
        // Enemies are sought half a unit beyond the fence edge, while hits spawn within the radius
        // itself.
        _electricalHitArroundEnemies.SetSeekRange(_circleFence.Radius + 0.5f);
        _electricalHitArroundEnemies.SetDamage(_damage);
        _electricalHitArroundEnemies.StatsContainer = hero.StatsContainer;
        _electricalHitArroundEnemies.ColorInfoData = hero.GetColorInfoData();
        _electricalHitArroundEnemies.DamageModifiers.AddLink(hero.GetRangeWeapon().DamageModifier);
    }
}
