/*
 * Gives each hero an additive distance modifier on its EnemyTeamTarget and re-sets these modifiers
 * whenever the hero rank order changes. The top-ranked hero gets minus the amount, the last-ranked
 * hero gets plus the amount, and every other hero gets zero. Modifiers are stored by PlayerIndex.
 */
using Modifiers;
using System.Linq;
using UnityEngine;

public class ChangeHeroesDistanceModifierWithRank : MonoBehaviour
{
    [SerializeField] private float _distanceAddAmmount = 1f;

    private Modifier<float>[] _distanceModfiers;

    void Start()
    {
        Hero[] heroes = Globals.Instance.GetAllHeroes().ToArray();
        // With no heroes, the component removes itself before it subscribes to anything.
        if(heroes.Length == 0)
        {
            Debug.Log("One or less hero, no need to modify distance modifier with rank.");
            GameObjectFactory.Destroy(this);
            return;
        }

        // Indexed by PlayerIndex, so player indices must run from 0 to count-1.
        _distanceModfiers = new Modifier<float>[heroes.Length];

        foreach (Hero hero in Globals.Instance.GetAllHeroes())
            _distanceModfiers[hero.PlayerIndex] = hero.GetComponent<EnemyTeamTarget>().DistanceModifierStack.AddAdd(0);

        Globals.Instance.CurrentLevel.HeroRankHandler.OnHeroRankOrderChanged += OnHeroRankOrderChanged;
        UpdateDistanceModifiersWithRanks();
    }

    void OnDestroy()
    {
        if(Globals.Instance)
            Globals.Instance.CurrentLevel.HeroRankHandler.OnHeroRankOrderChanged -= OnHeroRankOrderChanged;
    }

    private void UpdateDistanceModifiersWithRanks()
    {
        Hero[] heroRanks = Globals.Instance.CurrentLevel.HeroRankHandler.HeroesOrderedByRank;

        // Everything is reset first so that the previous first and last heroes return to 0. With a
        // single hero, first and last are the same hero, and the second Set leaves it at +amount.
        foreach (Modifier<float> modifier in _distanceModfiers)
            modifier.Set(0f);

        _distanceModfiers[heroRanks.First().PlayerIndex].Set(-_distanceAddAmmount);
        _distanceModfiers[heroRanks.Last().PlayerIndex].Set(_distanceAddAmmount);
    }

    private void OnHeroRankOrderChanged()
    {
        UpdateDistanceModifiersWithRanks();
    }
}
