/*
 * Multiplies the range weapon's minibullet damage modifier by 1 plus _addRatio, so the default of
 * 0.25 adds a multiply of 1.25.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "MinibulletsIncreaseDamage", menuName = "ScriptableObjects/Ameliorations/MinibulletsIncreaseDamage")]
public class MinibulletsIncreaseDamageAmelioration : HeroAmelioration
{
    [SerializeField] private float _addRatio = 0.25f;
    public float AddRatio => _addRatio;

    protected override void InternalApplyOn(Hero hero)
    {
        hero.GetRangeWeapon().MinibulletDamageModifier.AddMultiply(1f + _addRatio);
    }
}
