/*
 * Multiplies the range weapon's damage by a ratio from the start of any objective room until any
 * objective room finishes. The multiplier is also removed on destruction.
 */
using Modifiers;
using ObjectiveRooms;
using UnityEngine;

public class MoreDamageDuringObjectiveRoomModifier : HeroModifier
{
    [SerializeField]
    private float _damageIncreaseRatio = 2f;
    public float DamageIncreaseRatio => _damageIncreaseRatio;

    private Modifier _modifier;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        ObjectiveRoom.AllOnStarted += OnStartObjectiveRoom;
        ObjectiveRoom.AllOnFinished += OnFinishedObjectiveRoom;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveModifier();
        // The room events are static, so both handlers must be removed or they outlive this
        // component.
        ObjectiveRoom.AllOnStarted -= OnStartObjectiveRoom;
        ObjectiveRoom.AllOnFinished -= OnFinishedObjectiveRoom;
    }

    private void OnStartObjectiveRoom(ObjectiveRoom a)
    {
        // With the default 2, the weapon's damage stack gets a multiply entry of 2.
        _modifier = _hero.GetRangeWeapon().DamageModifier.AddMultiply(_damageIncreaseRatio, null, 3);
    }

    private void RemoveModifier()
    {
        if (_modifier != null)
        {
            _modifier.RemoveFromStack();
        }
    }
    
    private void OnFinishedObjectiveRoom(ObjectiveRoom a)
    {
        RemoveModifier();
    }
}
