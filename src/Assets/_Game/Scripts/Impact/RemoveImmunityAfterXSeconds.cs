/*
 * Counts _time down each frame. Once it reaches zero, it clears the chosen default immune and
 * ignore flags on the assigned Health, then destroys itself so the change happens once.
 */
using UnityEngine;

public class RemoveImmunityAfterXSeconds : MonoBehaviour
{
    [SerializeField] private Health _health;
    [SerializeField] private float _time = 1f;
    [SerializeField] private bool _removeImune = true;
    [SerializeField] private bool _removeIgnore = true;

    // Update is called once per frame
    void Update()
    {
        _time -= Time.deltaTime;
        if (_time <= 0f)
        {
            if (_removeImune)
            {
                _health.SetDefaultImuneValue(false);
            }

            if (_removeIgnore)
            {
                _health.SetDefaultIgnoreValue(false);
            }

            Destroy(this);
        }
    }
}
