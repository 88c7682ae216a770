/// <summary>
/// Gives access to an animator wrapper and to its animation state event manager.
/// </summary>
public interface IAnimatorDetainer
{
    AnimatorWrapper GetAnimator();
    AnimationStateEventManager GetAnimationStateEventManager();
}
