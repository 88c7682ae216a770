/*
 * Base asset for things bought with crystals once a list of conditions holds. Subclasses supply
 * IsUnlocked and InternalOnUnlock, which read and write their own saved state, while the base
 * decides whether unlocking is allowed and explains why not. Unlock returns if the item is already
 * unlocked, or, unless forced, if CanUnlock fails; otherwise, under the save lock, it triggers the
 * linked achievement, deducts the cost when asked and runs the subclass hook.
 */
using Achievements;
using AYellowpaper.SerializedCollections;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

public abstract class Unlockable : ScriptableObject
{
    [SerializeField]
    private Sprite _icon;

    [SerializeField]
    protected LocalizedString _name;

    [SerializeField]
    private int _cost = 0;

    /// <summary>
    /// Checked in list order; the first one not respected decides the message shown.
    /// </summary>
    [SerializeReference, Subclass(IsList = true)]
    private List<UnlockableCondition> _conditions;

    [SerializeField]
    private AchievementInfo _linkedAchievement = null;

    protected abstract void InternalOnUnlock();
    public abstract bool IsUnlocked();


    public virtual Sprite Icon => _icon;
    public int Cost => _cost;
    public bool CanPay()
    {
        // Equal amounts pass: a cost of 50 with 50 crystals can be paid.
        return _cost <= SavedInfo.Instance.Crystals;
    }
    public UnlockableCondition GetFirstFailingCondition()
    {
        foreach(var c in _conditions)
        {
            if (!c.IsRespected())
                return c;
        }

        return null;
    }

    /// <summary>
    /// Returns the first failing condition's string, else a money message when crystals are short,
    /// else null, meaning nothing blocks unlocking.
    /// </summary>
    public virtual LocalizedString GetUnlockConditionLocalizedString()
    {
        var failingCondition = GetFirstFailingCondition();

        if (failingCondition != null)
        {
            return failingCondition.GetFailConditionString();
        }

        if(!CanPay())
            return new LocalizedString("Unlockables", "CONDITION_MONEY");

        return null;
    }

    public virtual bool CanUnlock()
    {
        if (GetFirstFailingCondition() != null)
            return false;

        if(!CanPay())
            return false;

        return true;
    }



    public bool LockedAndCanUnlock() => !IsUnlocked() && CanUnlock();
    public void Unlock(bool force = false, bool payTheCost = true)
    {
        if (IsUnlocked())
        {
            Debug.Log("Already unlocked");
            return;
        }

        if (!force && !CanUnlock())
        {
            Debug.LogError("Check if can unlock first");
            return;
        }


        // The achievement, the payment and the subclass hook all run while the save lock is held.
        using (SavedInfo.Instance.GetSaveLock())
        {
            if (_linkedAchievement != null && _linkedAchievement)
                _linkedAchievement!.Unlock();

            if (payTheCost)
                SavedInfo.Instance.AddCrystals(-_cost);

            InternalOnUnlock();
        }
    }

    public virtual LocalizedString GetLocalizedName()
    {
        return _name;
    }
}
