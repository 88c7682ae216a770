using System;

/// <summary>
/// An input of a <see cref="LotteryWeightManager{T}"/>: its chance to be chosen is its weight over the sum of the pool's weights.
/// </summary>
[Serializable]
public abstract class WeightedInput
{
    public float Weight = 1f;
    /// <summary>How many times it can be chosen before leaving the pool. Negative: it never leaves.</summary>
    public int StayCount = -1;
    /// <summary>Ratio applied to the weight each time it is chosen and stays in the pool.</summary>
    public float StayChangeWeightRatio = 1f;

    public WeightedInput Clone()
    {
        WeightedInput clone = CreateNewInstance();
        clone.Weight = Weight;
        clone.StayCount = StayCount;
        clone.StayChangeWeightRatio = StayChangeWeightRatio;
        InitializeClone(clone);
        return clone;
    }

    protected abstract WeightedInput CreateNewInstance();

    /// <summary>Copies the members of the child class into the given clone.</summary>
    protected abstract void InitializeClone(WeightedInput other);
}
