/*
 * Pairs each serialized slot with the hero at the same index from Globals. Matched slots are
 * initialized and shown, and surplus slots are hidden. Uninitialize tears down every slot, hidden
 * ones included.
 */
using System.Linq;
using UnityEngine;

public class AmeliorationsUIOnSelect : MonoBehaviour
{
    [SerializeField] private HeroAmeliorationsUIOnSelect[] _heroAmeliorationsOnSelects;

    public void Initialize()
    {
        var heroes = Globals.Instance.GetAllHeroes().ToArray();
        for (int i = 0; i < _heroAmeliorationsOnSelects.Length; i++)
        {
            var hero = _heroAmeliorationsOnSelects[i];
            // Slots beyond the hero count stay in place but become invisible through alpha 0; with
            // 4 slots and 3 heroes, slot 3 is hidden.
            if (i < heroes.Length)
            {
                Debug.Log($"({name}) Generate {i}");
                var heroe = heroes[i];
                hero.Intialize(heroe);

                hero.GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                Debug.Log($"({name}) Hide {i}");
                hero.GetComponent<CanvasGroup>().alpha = 0;
            }
        }
    }

    public void Uninitialize()
    {
        foreach(var hero in _heroAmeliorationsOnSelects)
        {
            hero.Uninitialize();
        }
    }
}
