/*
 * While enabled, adds a false entry to every hero's input-enable modifiers, tracked in a
 * ModifiersKeeper. Disabling clears them, and each enable first clears any leftovers.
 */
using Modifiers;
using UnityEngine;

public class DisableHeroesInputsOnEnable : MonoBehaviour
{
    private ModifiersKeeper _modifiers;
    private void OnEnable()
    {
        _modifiers?.ClearAllInstantiated();
        _modifiers = new();

        foreach(var hero in Globals.Instance.GetAllHeroes())
        {
            _modifiers.AddModifier(hero.PlayerInputHandler.EnableModifiers.AddSet(false));
        }

    }

    private void OnDisable()
    {
        _modifiers.ClearAllInstantiated();
    }
}
