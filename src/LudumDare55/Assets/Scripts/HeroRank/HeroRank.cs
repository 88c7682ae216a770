/*
 * Holds a hero's rank, starting at -1, and raises OnRankChanged only when SetRank gets a different
 * value.
 */
using UnityEngine;

public class HeroRank: MonoBehaviour
{
    public int Rank { get; private set; } = -1;

    public event System.Action<HeroRank, int> OnRankChanged;

    public void SetRank(int rank)
    {
        if (Rank == rank)
        {
            return;
        }

        Debug.Log($"{name} set rank to {rank}");
        Rank = rank;
        OnRankChanged?.Invoke(this, Rank);
    }
}
