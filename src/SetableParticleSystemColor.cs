/*
 * Tints particle systems with a given colour: the start colour, colour over lifetime and trail
 * colours, each optional through an inspector flag. SetColor acts on this GameObject's particle
 * system, and SetThisColorAndChildren acts on every particle system in the hierarchy. Both go
 * through the private SetColor, then raise their own event with the colour. Gradients are tinted
 * key by key rather than replaced, so their shape and alpha are kept.
 */
using System;
using UnityEngine;

public class SetableParticleSystemColor : MonoBehaviour
{
    [SerializeField] bool _changeMainColor = true;
    [SerializeField] bool _changeColorOverLifeTimeIfOn = true;
    [SerializeField] bool _changeTrailColorIfOn = true;

    public event Action<Color> OnSetColor;
    public event Action<Color> OnSetWithChildrenColor;

    /// <summary>
    /// Cached lazily by GetParticleSystem and shown read-only in the inspector.
    /// </summary>
    [SerializeField, ReadOnlyField] private ParticleSystem _particleSystem;

    private ParticleSystem GetParticleSystem()
    {
        if (!_particleSystem)
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }
        return _particleSystem;
    }

    private void SetColor(ParticleSystem particleSystem, Color color)
    {
        if (_changeMainColor)
        {
            ParticleSystem.MainModule mainModule = particleSystem.main;
            // A plain colour is replaced and a gradient is tinted. Two colours become two darker
            // versions from Darken with 0.2 and 0.5. Any other mode is only logged.
            switch (mainModule.startColor.mode)
            {
                case ParticleSystemGradientMode.Color:
                    mainModule.startColor = color;
                    break;
                case ParticleSystemGradientMode.Gradient:
                    Gradient startGradient = mainModule.startColor.gradient;
                    MultiplyGradientPerColor(startGradient, color);
                    // The gradient read from the module is a separate object, so the edits take
                    // effect only once it is assigned back as a new MinMaxGradient.
                    mainModule.startColor = new ParticleSystem.MinMaxGradient(startGradient);
                    break;
                case ParticleSystemGradientMode.TwoColors:
                    mainModule.startColor = new ParticleSystem.MinMaxGradient(color.Darken(0.2f), color.Darken(0.5f));
                    break;
                default:
                    Debug.LogError($"{mainModule.startColor.mode} not handled");
                    break;
            }
        }
        ParticleSystem.ColorOverLifetimeModule colorOverTime = particleSystem.colorOverLifetime;
        if (_changeColorOverLifeTimeIfOn && colorOverTime.enabled)
        {
            Gradient g = colorOverTime.color.gradient;
            MultiplyGradientPerColor(g, color);
            colorOverTime.color = new ParticleSystem.MinMaxGradient(g);
        }
        ParticleSystem.TrailModule trailModule = particleSystem.trails;
        if (_changeTrailColorIfOn && trailModule.enabled)
        {
            // gradient is null when the trail uses a single colour, so that case gets the flat
            // colour instead of a tint.
            if (trailModule.colorOverTrail.gradient != null)
            {
                var colorOverTrail = trailModule.colorOverTrail.gradient;
                MultiplyGradientPerColor(colorOverTrail, color);
                trailModule.colorOverTrail = new ParticleSystem.MinMaxGradient(colorOverTrail);
            }
            else
            {
                trailModule.colorOverTrail = new ParticleSystem.MinMaxGradient(color);
            }

            if (trailModule.colorOverLifetime.gradient != null)
            {
                var colorOverTrail = trailModule.colorOverLifetime.gradient;
                MultiplyGradientPerColor(colorOverTrail, color);
                trailModule.colorOverLifetime = new ParticleSystem.MinMaxGradient(colorOverTrail);
            }
            else
            {
                trailModule.colorOverLifetime = new ParticleSystem.MinMaxGradient(color);
            }
        }
    }

    public void SetColor(Color color)
    {
        ParticleSystem particleSystem = GetParticleSystem();
        if (!particleSystem)
        {
            Debug.Log($"({name}) No particle system");
        }

        SetColor(particleSystem, color);
        OnSetColor?.Invoke(color);
    }

    public void SetThisColorAndChildren(Color color)
    {
        // GetComponentsInChildren also returns this GameObject's own particle system.
        foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            SetColor(ps, color);
        }
        OnSetWithChildrenColor?.Invoke(color);
    }

    private void MultiplyGradientPerColor(Gradient gradient, Color color)
    {
        // colorKeys returns a copy, so the tinted keys are written back with SetKeys, with the
        // alpha keys left as they were.
        GradientColorKey[] colorKeys = gradient.colorKeys;
        for (int i = 0; i < colorKeys.Length; i++)
        {
            colorKeys[i].color = colorKeys[i].color.Multiply(color);
        }
        gradient.SetKeys(colorKeys, gradient.alphaKeys);
    }
}
