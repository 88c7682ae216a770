/*
 * Swings the light's intensity along a sine between _min and _max, with a random start offset in
 * Awake so instances pulse out of step.
 */
using UnityEngine;

public class LightVaryingIntensity : MonoBehaviour
{
    [SerializeField] private float _speed = 1f, _min = 0.4f, _max = 0.8f, _tOffset = -1f;
    private Light _light;

    private void Awake()
    {
        _light = GetComponent<Light>();
        _tOffset = UnityEngine.Random.Range(0f, 60f);
    }

    private void Update()
    {
        var x = (Mathf.Sin((Time.time + _tOffset) * _speed) + 1) * 0.5f;

        _light.intensity = x * (_max - _min) + _min;
    }
}
