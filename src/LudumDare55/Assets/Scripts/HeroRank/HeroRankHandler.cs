/*
 * Ranks all heroes by current points, highest first, recomputing once at start and whenever any
 * hero's points change. Each hero's HeroRank gets its index, and OnHeroRankOrderChanged fires only
 * if at least one rank moved.
 */
using System.Linq;
using UnityEngine;

public class HeroRankHandler: MonoBehaviour
{
    public Hero[] HeroesOrderedByRank { get; private set; }

    public event System.Action OnHeroRankOrderChanged;

    private void Start()
    {
        foreach (var hero in Globals.Instance.GetAllHeroes())
        {
            hero.HeroStats.OnPointsChanged += OnPointsChanged;
        }
        UpdateRank();
    }

    private void OnDestroy()
    {
        if (Globals.Instance)
        {
            foreach (var hero in Globals.Instance.GetAllHeroes())
            {
                hero.HeroStats.OnPointsChanged -= OnPointsChanged;
            }
        }
    }

    private void OnPointsChanged(float newValue, float delta)
    {
        UpdateRank();
    }

    private void UpdateRank()
    {
        // OrderByDescending is stable, so tied heroes keep their GetAllHeroes order.
        HeroesOrderedByRank = Globals.Instance.GetAllHeroes().OrderByDescending(h => h.HeroStats.CurrentPoints).ToArray();
        
        bool rankHasChanged = false;
        for (int i = 0; i < HeroesOrderedByRank.Length; ++i)
        {
            // Ranks start at -1, so the first update assigns every hero a rank and raises the
            // event.
            if (HeroesOrderedByRank[i].HeroRank.Rank != i)
            {
                HeroesOrderedByRank[i].HeroRank.SetRank(i);
                rankHasChanged = true;
            }
        }

        if (rankHasChanged)
        {
            OnHeroRankOrderChanged?.Invoke();
        }
    }

    /// <summary>
    /// Sorts again by points with crown on each call, without touching ranks or the cached array.
    /// </summary>
    public Hero[] GetHeroesOrderedByRankWithCrownPoints()
    {
        return Globals.Instance.GetAllHeroes().OrderByDescending(h => h.HeroStats.CurrentPointsWithCrown).ToArray();
    }
}
