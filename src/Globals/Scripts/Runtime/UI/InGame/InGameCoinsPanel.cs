using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the wallet's coin count and shakes on every gain or loss. It only listens while enabled.
/// </summary>
public class InGameCoinsPanel : MonoBehaviour
{
    [SerializeField] private Image _coinImage;

    [SerializeField] private TMP_Text _cointText;

    Tween _tween;

    void OnEnable()
    {
        Globals.Instance.Wallet.OnCoinGain += OnCoinGain;
        Globals.Instance.Wallet.OnCoinLost += OnCoinLost;

        UpdateCoinDisplay();
    }

    /// <summary>
    /// Unsubscribe
    /// </summary>
    void OnDisable()
    {
        // Globals or its wallet may already be destroyed during teardown, so unsubscribe only when
        // both still exist.
        if (Globals.Instance && Globals.Instance.Wallet)
        {
            Globals.Instance.Wallet.OnCoinGain -= OnCoinGain;
            Globals.Instance.Wallet.OnCoinLost -= OnCoinLost;
        }

        // Completing before killing moves the shake to its end rather than freezing the panel at a
        // shaken offset.
        _tween?.Complete();
        _tween?.Kill();
    }

    void UpdateCoinDisplay()
    {
        // Display current coin count
        _cointText.text = $"{Globals.Instance.Wallet.CoinCount}";

        // Fix display size on next frame as it takes 1-2 frames to be properly positioned by rebuild layout (as it's forced once it means it takes only 1 frame instead of 2, but it's faster)
        this.StartCoroutineDoAtTheEndOfFrame(() =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform.ToRectTransform());
        });
    }

    // On coin lost, update display
    void OnCoinLost(int amount)
    {
        UpdateCoinDisplay();

        Shake();
    }

    // On coin gain, update display
    void OnCoinGain(int amount)
    {
        UpdateCoinDisplay();

        Shake();
    }

    /// <summary>
    /// Any running shake is finished first so overlapping shakes never stack their offsets.
    /// </summary>
    void Shake()
    {
        _tween?.Complete();
        _tween?.Kill();

        _tween = transform.DOShakePosition(1, 10, 10);
    }
}
