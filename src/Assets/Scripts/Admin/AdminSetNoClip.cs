/*
 * Admin toggle that makes every hero immune, fast and ignored by enemies, tracking the added
 * modifiers in one shared keeper so switching off can remove them.
 */
using Modifiers;
using UnityEngine;
using UnityEngine.UI;

public class AdminSetNoClip : MonoBehaviour
{
    [SerializeField] private Toggle _toggle;
    ModifiersKeeper _modifiersKeeper;
    private void Awake()
    {
        _modifiersKeeper = new ModifiersKeeper();

        // Set before the listener is attached, so this initial value does not run OnNoClipChanged.
        _toggle.isOn = false;
        _toggle.onValueChanged.AddListener(OnNoClipChanged);
    }

    private void OnNoClipChanged(bool noClip)
    {
        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            if (noClip)
            {
                hero.GetComponent<Health>().ImuneModifier.AddSet(true, null, 0, _modifiersKeeper);
                hero.GetComponent<Movable>().MoveSpeedModifierStack.AddSet(5, null, 0, _modifiersKeeper);
                hero.GetComponent<EnemyTeamTarget>().Enabled = false;
            }
            else
            {
                // Removes the modifiers that were added through the shared keeper.
                _modifiersKeeper.ClearAllInstantiated();
                hero.GetComponent<EnemyTeamTarget>().Enabled = true;
            }
        }
    }
}
