/*
 * Holds the active curses. It picks distinct eligible prefabs at random, instantiates them as
 * children, and forwards the level-generation hooks to each instance in list order. ClearCurses
 * destroys them and empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CursesManager : MonoBehaviour
{
    [SerializeField] GameObject[] _cursesPrefabs;
    private List<Curse> _instanciatedCurses = new List<Curse>();

    public List<Curse> InstanciatedCurses => _instanciatedCurses;

    public void InstanciateCurses(int count, LevelGeneratorData generatorData)
    {
        if (count == 0)
        {
            return;
        }
        // Filters on the prefab's Curse.CanBeApplyOnLevel, then shuffles a copy, so taking the
        // first count entries gives distinct random curses.
        GameObject[] copy = _cursesPrefabs.Where(c => c.GetComponent<Curse>().CanBeApplyOnLevel(generatorData)).CloneCollection().Shuffle();
        // Asking for more than are eligible logs an error and clamps; for example, 4 wanted with 2
        // eligible gives 2.
        if (count > copy.Length)
        {
            Debug.LogError($"Want {count} curses but only have {copy.Length}");
            count = copy.Length;
        }
        for (int i = 0; i < count; i++)
        {
            InstanciateCurse(copy[i]);
        }
    }

    /// <summary>
    /// Unlike InstanciateCurses, this draws from all prefabs without the level check and can repeat
    /// a curse already present.
    /// </summary>
    public void InstanciateCurse()
    {
        InstanciateCurse(_cursesPrefabs.TakeOneRandom());
    }
    private void InstanciateCurse(GameObject cursePrefab)
    {
        var go = GameObjectFactory.Instantiate(cursePrefab, transform);
        _instanciatedCurses.Add(go.GetComponent<Curse>());
    }

    public void ClearCurses()
    {
        foreach (var curse in _instanciatedCurses)
        {
            GameObjectFactory.Destroy(curse, 0f, false);
        }
        _instanciatedCurses.Clear();
    }

    public void BeforeLevelGeneration()
    {
        foreach (var curse in _instanciatedCurses)
        {
            curse.BeforeLevelGeneration();
        }
    }
    
    public virtual void JustAfterLevelGeneration()
    {
        foreach (var curse in _instanciatedCurses)
        {
            curse.JustAfterLevelGeneration();
        }
    }
}
