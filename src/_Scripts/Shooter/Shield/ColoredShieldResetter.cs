/*
 * Re-raises a colored shield on a fixed period. Time counts only while the shield object is
 * inactive, and once it reaches _timeBetweenReset the shield gets a random hero and is activated.
 */
using UnityEngine;

public class ColoredShieldResetter : MonoBehaviour
{
    [SerializeField] private ColoredShield _coloredShield;
    [SerializeField] private float _timeBetweenReset = 10f;
    private float _time;
    private void Awake()
    {
        if(_coloredShield.GetComponent<Health>().AutomaticDeath)
        {
            Debug.LogWarning($"({_coloredShield.gameObject.GetFullPath()}) Turn off Automatic Death if you want to be able to reset it.");
        }    
    }
    void Update()
    {
        if (_coloredShield && !_coloredShield.gameObject.activeSelf)
        {
            _time += Time.deltaTime;
            // _time is not cleared when the shield comes back on by other means, so inactive
            // periods add up across cycles.
            if (_time >= _timeBetweenReset)
            {
                _time = 0;
                _coloredShield.SetRandomHero();
                _coloredShield.ActivateShield();
            }
        }
    }
}
