/*
 * Refills a fixed amount of the hero's range weapon munition after every set number of kills or
 * assists.
 */
using UnityEngine;

public class KillsGiveAmmoModifier: HeroModifier
{
    [SerializeField]
    private int _neededKillCount = 3;
    
    public int NeededKillCount => _neededKillCount;

    [SerializeField]
    private int _ammoToGive = 1;
    public int AmmoToGive => _ammoToGive;
    
    private int _killCount = 0;
    
    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.KillAndAssistCollecter.OnKillOrAssist += OnKillOrAssist;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_hero)
        {
            _hero.KillAndAssistCollecter.OnKillOrAssist -= OnKillOrAssist;
        }
    }

    private void OnKillOrAssist(GameObject obj)
    {
        _killCount++;
        // With the defaults 3 and 1, every third kill or assist gives one munition. The counter is
        // reset before the refill call.
        if (_killCount >= _neededKillCount)
        {
            _killCount = 0;
            _hero.GetRangeWeapon().RefillMunition(_ammoToGive);
        }
    }
}
