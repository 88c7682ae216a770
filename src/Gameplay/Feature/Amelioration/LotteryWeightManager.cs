using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A weighted lottery: each draw chooses an input with a chance proportional to its weight.
/// A chosen input leaves the pool after being chosen StayCount times, else its weight is multiplied by StayChangeWeightRatio.
/// </summary>
public class LotteryWeightManager<T> where T : WeightedInput
{
    private readonly List<T> _pool;
    private float _maxWeight;

    public IReadOnlyList<T> Pool => _pool;

    public LotteryWeightManager(IEnumerable<T> inputs)
    {
        _pool = new List<T>(inputs);
        RecomputeMaxWeight();
    }

    public bool IsEmpty()
    {
        return _pool.Count == 0;
    }

    public bool RemoveInput(T input)
    {
        bool removed = _pool.Remove(input);
        RecomputeMaxWeight();
        return removed;
    }

    public bool RemoveInput(Func<T, bool> predicate)
    {
        T input = _pool.FirstOrDefault(predicate);
        return input != null && RemoveInput(input);
    }

    public T ChoseInput(Random random)
    {
        if (IsEmpty())
            return null;

        T chosen = null;
        if (_maxWeight <= 0f)
        {
            chosen = _pool[random.Next(_pool.Count)];
        }
        else
        {
            double draw = random.NextDouble() * _maxWeight;
            double cumulated = 0;
            foreach (T input in _pool)
            {
                if (input.Weight <= 0f)
                    continue;
                cumulated += input.Weight;
                chosen = input;
                if (draw < cumulated)
                    break;
            }
        }

        if (chosen.StayCount > 0)
        {
            chosen.StayCount--;
            if (chosen.StayCount == 0)
            {
                RemoveInput(chosen);
                return chosen;
            }
        }
        chosen.Weight *= chosen.StayChangeWeightRatio;
        RecomputeMaxWeight();
        return chosen;
    }

    public LotteryWeightManager<T> Clone()
    {
        return new LotteryWeightManager<T>(_pool.Select(i => (T)i.Clone()));
    }

    /// <summary>To call when the weights of the pool are changed from outside.</summary>
    public void RecomputeMaxWeight()
    {
        _maxWeight = _pool.Where(i => i.Weight > 0f).Sum(i => i.Weight);
    }
}
