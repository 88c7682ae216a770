using UnityEngine;

/// <summary>
/// This is simply a way to add an electrical hit arround script to a hero. We take the info from the hero and set this electrical hit arround script. We also add this hero's range weapon as a DamageModifierLinks
/// This is meant for Cassandre if one wants to add electrical hit around script to her, as she is the only one to have a range weapon component but no weakness
/// </summary>
public class HeroElectricalHitArround : MonoBehaviour
{
    [SerializeField] private ElectricalHitArroundEnemies _electricalHitArroundEnemies;  

    private void Start()
    {
        // The hero is searched on parents too, so this can sit on a child object.
        var hero = GetComponentInParent<Hero>();
        _electricalHitArroundEnemies.StatsContainer = hero.StatsContainer;
        _electricalHitArroundEnemies.ColorInfoData = hero.GetColorInfoData();

        // The electrical hit follows the range weapon's damage modifier through this link.
        _electricalHitArroundEnemies.DamageModifiers.AddLink(hero.GetRangeWeapon().DamageModifier);
    }
}
