/*
 * Shows the crystal count on the shop button and, while enabled, pulses its scale if any shop
 * panel has something buyable.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

public class IntroShopButton : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;
    
    [SerializeField]
    [Tooltip("To know all unlockable we could buy and animate if any buyable")]
    private ShopPanelsUI _shopPanelsUI;
    
    private Tween _tween;

    private void OnDestroy()
    {
        _tween?.Kill();
    }

    private void OnEnable()
    {
        _text.GetLocalizedString().AddOrSetParameter("CrystalsCount", SavedInfo.Instance.Crystals);
        // Clears any tween from a previous enable so two never run at once.
        CompleteTween();
        if (_shopPanelsUI.OnePanelCanBuy())
        {
            // Endless yoyo between scale 1 and 1.2, half a second each way.
            _tween = transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void OnDisable()
    {
        CompleteTween();
    }

    private void CompleteTween()
    {
        if (_tween != null && _tween.IsActive())
        {
            _tween.Complete();
            _tween.Kill();
            _tween = null;
        }

        // Restores scale even without a tween, undoing a pulse stopped midway.
        transform.localScale = Vector3.one;
    }
}
