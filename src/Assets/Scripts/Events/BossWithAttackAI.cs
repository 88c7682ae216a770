/*
 * Boss that runs one attack AI at a time while Attacking. Each attacking frame, roughly once a
 * second, it checks for attacks that report they need to start, interrupting the current attack
 * only if that attack allows it. When no attack is running, a needed attack is tried first;
 * otherwise one is picked at random among those with the lowest non-null priority. On death the
 * current attack is interrupted and every attack component is destroyed.
 */
using System.Linq;
using UnityEngine;

public class BossWithAttackAI<T> : Boss where T: Boss
{
    [SerializeField] private BossAttackAI<T>[] _attackAIs;
    private BossAttackAI<T> _currentAttack;
    private float _neededAttackCheckTime;

    public BossAttackAI<T> CurrentAttack => _currentAttack;

    protected override void Start()
    {
        base.Start();
        // Binds each attack that has no boss yet to this boss, cast to T.
        SetAttacks(_attackAIs);
        _currentAttack = null;
    }

    protected override void OnDie(Health h, Component c)
    {
        base.OnDie(h, c);
        if (_currentAttack)
        {
            _currentAttack.Interrupt();
        }
        
        foreach (var attackAI in _attackAIs)
        {
            GameObjectFactory.Destroy(attackAI,0);
        }
    }

    protected virtual void SetCurrentAttack(BossAttackAI<T> attackAI)
    {
        _currentAttack = attackAI;
    }

    private bool TakeNeededAttackIfAny()
    {
        // The timer restarts on every call, including the call made when no attack is running.
        _neededAttackCheckTime = 0;

        if (_currentAttack != null && _currentAttack.CanBeInterrupted() == false)
        {
            return false;
        }
        BossAttackAI<T>[] neededAttacks = _attackAIs.Where(a => a.NeedToBeStarted()).ToArray();
        
        BossAttackAI<T> newAttack;
        if (neededAttacks.Length <= 1)
        {
            newAttack = neededAttacks.FirstOrDefault();
        }
        else
        {
            // With several needed attacks, the lowest priority wins and a null priority counts as
            // 0: priorities 2, null and 1 pick the null one.
            newAttack = neededAttacks.MinBy(a => a.GetStartPriority() ?? 0);
        }
        
        // A needed attack that is already current is left running rather than restarted.
        if (newAttack != null && newAttack != _currentAttack)
        {
            Debug.Log("Triggering needed attack: " + newAttack.GetType().Name + "...");
            _currentAttack?.Interrupt();
            SetCurrentAttack(newAttack);
            _currentAttack.StartAI();
            return true;
        }
        return false;
    }

    protected override void AttackingUpdate()
    {
        base.AttackingUpdate();

        if (!_attackAIs.Any())
        {
            return;
        }
        
        _neededAttackCheckTime += Time.deltaTime;
        if (_neededAttackCheckTime > 1)
        {
            TakeNeededAttackIfAny();
        }

        if(_currentAttack == null || !_currentAttack.Running)
        {
            _currentAttack = null;

            if (!TakeNeededAttackIfAny())
            {
                // Attacks with a null priority are dropped here; with priorities 0, 1 and 0, the
                // choice is random between the two 0s.
                var toChoose = _attackAIs.Select(a=>(a, a.GetStartPriority())).Where(a=>a.Item2 != null).Select(a=>(a.a,a.Item2.Value)).ToArray();
                int bestPriority = toChoose.Min(a=>a.Item2);
                var chosens = toChoose.Where(a => a.Item2 == bestPriority).Select(a => a.a).ToArray();
                SetCurrentAttack(chosens.TakeOneRandom());
                if (_currentAttack)
                {
                    Debug.Log("Triggering normal attack: " + _currentAttack.GetType().Name+"...");
                    _currentAttack.StartAI();
                }
                else
                {
                    Debug.LogWarning("No attack ?");
                }
                
            }
        }
    }

    public void SetAttacks(System.Collections.Generic.IEnumerable<BossAttackAI<T>> attacks)
    {
        _attackAIs = attacks.ToArray();
        foreach (BossAttackAI<T> attackAI in _attackAIs)
        {
            if (!attackAI.Boss)
            {
                attackAI.SetParent(this as T);
            }
        }
    }
}
