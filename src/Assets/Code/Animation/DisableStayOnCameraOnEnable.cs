/*
 * While enabled, adds a false entry to each hero's StayOnCamera active modifiers through a
 * ModifiersKeeper. It clears them on disable and again before re-adding them on enable.
 */
using Modifiers;
using UnityEngine;

public class DisableStayOnCameraOnEnable : MonoBehaviour
{
    private ModifiersKeeper _modifiers;
    private void OnEnable()
    {
        _modifiers?.ClearAllInstantiated();
        _modifiers = new();

        foreach (var hero in Globals.Instance.GetAllHeroes())
        {
            _modifiers.AddModifier(hero.GetComponent<StayOnCamera>().ActiveModifiers.AddSet(false));
        }

    }

    private void OnDisable()
    {
        _modifiers.ClearAllInstantiated();
    }
}
