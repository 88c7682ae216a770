/*
 * Shows the end-of-game debrief. Hero panels are filled in order from the current heroes and the
 * rest are shown empty. IsFinished is true only when every panel reports finished.
 */
using System.Linq;
using UnityEngine;

public class DebriefGamePanel : MonoBehaviour
{
    [SerializeField] DebriefHeroPanel[] _debriefHeroPanels; //4
    [SerializeField] private bool _enableOnStart = false;

    public bool IsFinished => _debriefHeroPanels.All(d => d.IsFinished);
    private void Start()
    {
        if (_enableOnStart)
        {
            Enable();
        }
    }

    public void Enable()
    {
        gameObject.SetActive(true);
        Hero[] heroes = Globals.Instance.GetAllHeroes().ToArray();
        // Assumes exactly four panels: the array needs at least four entries, and heroes past the
        // fourth are not shown.
        for (int i = 0; i < 4; i++)
        {
            DebriefHeroPanel panel = _debriefHeroPanels[i];
            if (i < heroes.Length)
            {
                panel.Enable(heroes[i]);
            }
            else
            {
                panel.EnableEmpty();
            }
        }
    }


    public void Disable()
    {
        gameObject.SetActive(false);
        foreach (var debriefHeroPanel in _debriefHeroPanels)
        {
            debriefHeroPanel.Disable();
        }
    }
}
