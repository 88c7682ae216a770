/*
 * Shows the defeat continue UI once no hero is alive, checking again each time any hero loses its
 * last life.
 */
using System.Linq;
using UnityEngine;

public class DisplayContinueUIWhenAllHeroesAreDead : MonoBehaviour
{
    [SerializeField]
    private DefeatContinueUI _defeatContinueUI;

    private void Start()
    {
        // Only heroes present at Start are subscribed.
        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            hero.Health.OnLastLifeRemoved += OnHeroLastLifeRemoved;
        }
    }

    private void OnDestroy()
    {
        if (Globals.Instance)
        {
            foreach (Hero hero in Globals.Instance.GetAllHeroes())
            {
                hero.Health.OnLastLifeRemoved -= OnHeroLastLifeRemoved;
            }
        }
    }

    private void OnHeroLastLifeRemoved(Health health, Component component)
    {
        DisplayIfNecessary();
    }

    private void DisplayIfNecessary()
    {
        // With two heroes, the first death still finds one hero alive and does nothing; the second
        // death activates the UI.
        if (!Globals.Instance.GetAliveHeroes().Any())
        {
            _defeatContinueUI.gameObject.SetActive(true);
        }
    }
}
