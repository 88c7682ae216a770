/*
 * Holds the level's coin count. Each update raises a gain or loss event plus a change event
 * carrying the signed amount.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

public class Wallet : MonoBehaviour
{
    [SerializeField, ReadOnlyField] private int _coinCount;

    [SerializeField] private Achievements.AchievementInfo _moneyAchievement;

    public int CoinCount => _coinCount;

    public event Action<int> OnCoinGain;
    public event Action<int> OnCoinLost;
    public event Action<int> OnCoinChange;

    public void AddCoin(int amount)
    {
        _coinCount += amount;

        // Checked on every gain, so once the count is at 60 or more, each later AddCoin calls
        // Unlock again.
        if (_coinCount >= 60) { _moneyAchievement.Unlock(); }

        OnCoinGain?.Invoke(amount);
        OnCoinChange?.Invoke(amount);
    }

    public bool CanPay(int amount) => CoinCount >= amount;

    public void RemoveCoin(int amount)
    {
        // Callers must check CanPay first; a failed payment throws and leaves the count and events
        // untouched.
        if (!CanPay(amount))
        {
            throw new InvalidOperationException($"Can't pay. Check CanPay first. ({amount} > {_coinCount})");
        }

        _coinCount -= amount;
        OnCoinLost?.Invoke(amount);
        OnCoinChange?.Invoke(-amount);
    }
}
