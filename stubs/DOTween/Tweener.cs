// Stand-in for DG.Tweening.Tweener (DOTween): a tween that moves one value of a target from its start to its end.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(Ease.OutQuad)
        {
            m_Duration = duration;
        }

        // From(): the target jumps at once to the given value and the tween goes back to where it was.
        internal abstract void ApplyFrom();
    }
}
