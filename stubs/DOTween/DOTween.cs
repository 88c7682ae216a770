// Stand-in for DG.Tweening.DOTween (DOTween): the static entry that creates tweens and sequences.
namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());
    }
}
