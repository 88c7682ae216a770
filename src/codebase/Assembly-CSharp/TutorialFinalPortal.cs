/*
 * A takeable portal that shows a prompt canvas while at least one hero is inside its collider.
 * When a hero takes it, it applies the configured activers.
 */
using TMPro;
using UnityEngine;

public class TutorialFinalPortal : TakeableWithCollider
{
    [SerializeField]
    private GameObject _canvas;
    [SerializeField]
    private GameObjectsActiver _onTake;
    /// <summary>
    /// Count of heroes inside. The canvas shows when it rises from zero and hides when it falls
    /// back to zero.
    /// </summary>
    int _heroesIn;
    protected override void OnHeroInCollider(Hero hero)
    {
        base.OnHeroInCollider(hero);
        if (_heroesIn == 0)
        {
            // Each time the first hero enters, the prompt's input parameter is filled with the
            // current Take binding.
            _canvas.GetComponentInChildren<TMP_Text>().GetLocalizedString().AddOrSetParameter("input", Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.Take));
            _canvas.gameObject.SetActive(true);
        }
        _heroesIn++;
    }

    protected override void OnHeroOutOfCollider(Hero hero)
    {
        base.OnHeroOutOfCollider(hero);
        _heroesIn--;
        if (_heroesIn == 0)
        {
            _canvas.gameObject.SetActive(false);
        }
    }

    public override void HeroTake(Hero hero)
    {
        Debug.Log("Tutorial finished.");
        _onTake.Apply();
    }
}
