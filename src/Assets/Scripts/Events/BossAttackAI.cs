/*
 * Base class for one boss attack. The boss binds itself with SetParent and calls StartAI; after
 * that, Update and FixedUpdate forward to the Running hooks until SetFinished or Interrupt clears
 * the running flag.
 */
using JetBrains.Annotations;
using UnityEngine;

public abstract class BossAttackAI<T> : MonoBehaviour where T : Boss
{
    protected T _boss;
    protected bool _running;

    public T Boss => _boss;
    public bool Running => _running;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {}

    protected virtual void OnDestroy()
    {}

    protected virtual void RunningUpdate()
    {}

    protected virtual void RunningFixedUpdate()
    {}

    protected virtual void SetFinished()
    {
        _running = false;
    }

    public virtual void SetParent(T boss)
    {
        _boss = boss;
    }

    public virtual void StartAI()
    {
        _running = true;
    }

    protected virtual void Update()
    {
        if (_running)
        {
            RunningUpdate();
        }
    }

    private void FixedUpdate()
    {
        if (_running)
        {
            RunningFixedUpdate();
        }
    }

    /// <summary>
    /// A null priority keeps the attack out of the boss's normal random choice; lower values win.
    /// </summary>
    [CanBeNull] public virtual int? GetStartPriority() => 0;

    public virtual bool NeedToBeStarted() => false;

    public virtual bool CanBeInterrupted() => false;

    public virtual void Interrupt()
    {
        Debug.Log(GetType().Name + " Interrupted");
        SetFinished();
    }
}
