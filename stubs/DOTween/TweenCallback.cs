// Stand-in for DG.Tweening.TweenCallback (DOTween): the delegate of the tween callbacks.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
