/*
 * Counts the hero's kills and assists alike, heals a fixed amount each time the count reaches the
 * threshold, then starts counting again.
 */
using UnityEngine;

public class HealWithKillModifier: HeroModifier
{
    private int _assistCount;

    [SerializeField]
    private int _killCountToHeal =10;

    public int KillCountToHeal => _killCountToHeal;

    [SerializeField]
    private float _healAmmount = 1;

    public float HealAmmount => _healAmmount;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.KillAndAssistCollecter.OnKillOrAssist += OnKillOrAssist;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_hero.KillAndAssistCollecter)
        {
            _hero.KillAndAssistCollecter.OnKillOrAssist -= OnKillOrAssist;
        }
    }

    private void OnKillOrAssist(GameObject target)
    {
        _assistCount++;
        // With the default 10, every tenth kill or assist heals 1 life. The counter resets to
        // zero, not to the overflow.
        if (_assistCount >= _killCountToHeal)
        {
            _hero.Health.AddLife(_healAmmount);
            _assistCount = 0;
        }
    }
}
