// Stand-in for DG.Tweening.ShakeRandomnessMode (DOTween): how the directions of a shake are picked.
namespace DG.Tweening
{
    public enum ShakeRandomnessMode
    {
        Full,
        Harmonic
    }
}
