/*
 * Each objective room that succeeds raises a percentage-base damage bonus on the range weapon by
 * _ratioPerObjectiveRoom, up to _maximum. For example, three rooms at 0.05 give 0.15.
 */
using DG.Tweening;
using Modifiers;
using ObjectiveRooms;
using UnityEngine;

public class DamageWithSucceededObjectiveRoomModifier : HeroModifier
{
    [SerializeField] private float _ratioPerObjectiveRoom = 0.05f;
    [SerializeField] private float _maximum = 0.5f;
    private AddPercentageBaseFloatModifier _damageModifier;

    public float RatioPerObjectiveRoom => _ratioPerObjectiveRoom;
    public float Maximum => _maximum;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        ObjectiveRoom.AllOnSucceed += OnSucceedObjectiveRoom;
        _damageModifier = hero.GetRangeWeapon().DamageModifier.AddPercentageBase(0f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // AllOnSucceed is static, so without this the event would keep calling into this destroyed
        // component.
        ObjectiveRoom.AllOnSucceed -= OnSucceedObjectiveRoom;
        // Setting the modifier to 0 cancels the bonus while leaving the modifier on the weapon.
        _damageModifier?.Set(0f);
    }

    internal float GetCurrentModifierValue() => _damageModifier.GetValue();

    private void OnSucceedObjectiveRoom(ObjectiveRoom a)
    {
        var v = _damageModifier.GetValue() + _ratioPerObjectiveRoom;
        if (v >= _maximum)
            v = _maximum;

        _damageModifier.Set(v);
    }
}
