/*
 * Implements a dash power: it picks a direction, locks movement and rotation, speeds the hero up
 * and grants immunity for the power's active lifetime. InternalApply adds every modifier through
 * one ModifiersKeeper and disables attacks under the "DashPower" key. EndActive, run by Power when
 * the lifetime runs out, clears the keeper, re-enables attacks with the same key, and stops the
 * rolling animation and the trail.
 */
using UnityEngine;

public class DashPower : Power
{
    /// <summary>
    /// Looks up the Hero on the parent on every access, so SetParent must have run first.
    /// </summary>
    public Hero Hero { get => _parent.GetComponent<Hero>(); }
    [SerializeField] private float _movespeedRatio = 2f;
    [SerializeField] private TrailRendererWrapper _trail;
    private Modifiers.ModifiersKeeper _modifiersKeeper = new Modifiers.ModifiersKeeper();
    public override bool CanBeApply()
    {
        // The dash is also refused when the hero cannot currently disable attacking, besides the
        // base usage and activity checks.
        return base.CanBeApply() && Hero.CanDisableAttack();
    }
    protected override void EndActive()
    {
        base.EndActive();
        // Clearing the keeper removes the movement lock, speed multiplier, rotation lock and
        // immunity in one step.
        _modifiersKeeper.ClearAllInstantiated();
        // The key must match the one passed to DisableAttack in InternalApply.
        Hero.EnableAttack("DashPower");
        var movable = Hero.GetComponent<Movable>();
        movable.GetAnimator().SetBool("Rolling", false);

        _trail.enabled = false;
    }
    public override void SetParent(GameObject parent)
    {
        base.SetParent(parent);
        _trail.SetColor(Hero.GetColorInfoData().MainColor);
    }
    protected override void InternalApply()
    {
        Hero.DisableAttack("DashPower");
        var movable = Hero.Movable;
        // Direction fallback: current velocity first, then the wanted input move, then the facing.
        // For example, a standing hero with no input dashes along transform.forward.
        Vector3 pajama = movable.GetVelocity();
        if (pajama.magnitude == 0)
            pajama = Hero.PlayerInputHandler.GetWantedMove();
        if (pajama.magnitude == 0)
            pajama = Hero.transform.forward;
        // The direction is normalized and then movement is locked, so the hero keeps this
        // direction for the whole dash.
        movable.Move(pajama.normalized);
        movable.LockedModifierStack.AddSet(true, null, 0, _modifiersKeeper);
        // The default ratio of 2 doubles the move speed until EndActive clears the keeper.
        movable.MoveSpeedModifierStack.AddMultiply(_movespeedRatio, modifiersKeeper: _modifiersKeeper);
        var rotatinoable = Hero.GetComponent<Rotationable>();
        // The hero is turned to face the dash before rotation is locked.
        rotatinoable.LookAtDelta(movable.GetMoveVector());
        rotatinoable.LockedModifiers.AddSet(true, null, 0, _modifiersKeeper);
        var health = Hero.GetComponent<Health>();
        health.ImuneModifier.AddSet(true, null, 0, _modifiersKeeper);
        _trail.enabled = true;
        movable.GetAnimator().SetBool("Rolling", true);
    }
}
