/*
 * Amelioration that adds `_resistance`, default 0.5, to the hero's health resistance modifiers as
 * an additive term.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "Resistance", menuName = "ScriptableObjects/Ameliorations/Resistance")]
public class ResistanceAmelioration : HeroAmelioration
{
    [SerializeField] private float _resistance = 0.5f;
    public float Resistance => _resistance;

    protected override void InternalApplyOn(Hero hero)
    {
        hero.Health.ResistanceModifiers.AddAdd(_resistance);
    }
}
