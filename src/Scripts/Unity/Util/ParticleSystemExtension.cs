/*
 * Sets a particle system's start color, either fixed or random between two colors, and the
 * material of its renderer.
 */
using UnityEngine;

public static class ParticleSystemExtension
{
    public static void SetStartColor(this ParticleSystem particleSystem, Color color)
    {
        // MainModule is a struct, yet its setters write to the particle system, so setting it
        // through this local copy takes effect.
        ParticleSystem.MainModule main = particleSystem.main;
        main.startColor = color;
    }

    public static void SetStartColorRandomBetweenTwo(this ParticleSystem particleSystem, Color colorA, Color colorB)
    {
        ParticleSystem.MainModule main = particleSystem.main;
        // Each new particle picks a random color between the two when it is emitted.
        main.startColor = new ParticleSystem.MinMaxGradient(colorA, colorB);
    }

    public static void SetSharedMaterial(this ParticleSystem particleSystem, Material material)
    {
        // sharedMaterial sets the material asset without making a per-renderer instance, so later
        // edits to that material show on every renderer using it.
        particleSystem.GetComponent<ParticleSystemRenderer>().sharedMaterial = material;
    }
}
