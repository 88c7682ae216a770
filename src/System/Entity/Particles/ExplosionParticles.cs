/*
 * Sizes and tints an explosion effect by diameter: radius 1.5 gives a light range of 3 and triples
 * the current scale.
 */
using UnityEngine;

public class ExplosionParticles : MonoBehaviour
{
    [SerializeField] private Light _light;

    public void Initialize(Color color, float radius)
    {
        _light.range = radius * 2;
        _light.color = color;
        transform.localScale *= radius * 2;
    }
}
