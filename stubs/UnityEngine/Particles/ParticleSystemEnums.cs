// Stand-in for the ParticleSystem enums of UnityEngine (Unity engine): stop action, stop behaviour, gradient and curve modes.
namespace UnityEngine
{
    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy,
        Callback
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public enum ParticleSystemGradientMode
    {
        Color,
        Gradient,
        TwoColors
    }

    public enum ParticleSystemCurveMode
    {
        Constant,
        Curve,
        TwoCurves,
        TwoConstants
    }
}
