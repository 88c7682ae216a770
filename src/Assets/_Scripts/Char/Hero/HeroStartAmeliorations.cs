/*
 * Collects the upgrades a hero starts with: at most one default level plus any number of extra
 * upgrades. GiveWantedAmeliorations applies them all to the Hero on the same GameObject.
 */
using System.Collections.Generic;
using Stats;
using UnityEngine;

public class HeroStartAmeliorations : MonoBehaviour
{
    [SerializeField]
    private HeroAmelioration[] _defaultAmeliorations;
    public HeroAmelioration[] DefaultAmeliorations => _defaultAmeliorations;
    
    private List<HeroAmelioration> _additionalAmeliorations = new List<HeroAmelioration>();
    /// <summary>
    /// -1 means no default upgrade is wanted.
    /// </summary>
    private int _wantedDefaultUpgrade = -1;
    
    #region Setup Ameliorations

    public void SetDefaultAmelioration(int level)
    {
        _wantedDefaultUpgrade = level;
    }

    public void AddAmelioration(HeroAmelioration heroAmelioration)
    {
        _additionalAmeliorations.Add(heroAmelioration);
    }

    private void ApplyBestUnlockedAmeliorationIfWanted()
    {
        if (_wantedDefaultUpgrade < 0)
            return;

        var hero = GetComponent<Hero>();
        if (_wantedDefaultUpgrade >= _defaultAmeliorations.Length)
        {
            Debug.LogWarning("Ask for more upgrades than we can give.");
            // Clamps to the last entry: with three defaults, level 5 applies index 2 only.
            _wantedDefaultUpgrade = _defaultAmeliorations.Length - 1;
        }
        _defaultAmeliorations[_wantedDefaultUpgrade].ApplyOn(hero);
    }

    public void GiveWantedAmeliorations()
    {
        ApplyBestUnlockedAmeliorationIfWanted();
        
        var hero = GetComponent<Hero>();
        // Extras apply after the default, in the order they were added; one added twice applies
        // twice.
        foreach (var additionalAmelioration in _additionalAmeliorations)
        {
            additionalAmelioration.ApplyOn(hero);
        }
    }

    #endregion
}
