/*
 * Base for tutorial steps driven by TutorialGame. StartStep and FinishStep each run once and apply
 * their object activers and UnityEvent. FinishStep then raises OnFinished so the game advances.
 * The subclasses here call base.StartStep first and call FinishStep when their condition is met.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public abstract class TutorialStep : MonoBehaviour
{
    protected TutorialGame TutorialGame;
    [SerializeField]
    private GameObjectsActiver _onStartActivers;
    [SerializeField]
    private GameObjectsActiver _onFinishActivers;
    [SerializeField]
    private UnityEvent _onStartEvent;
    [SerializeField]
    private UnityEvent _onFinishEvent;
    [SerializeField]
    private bool _rezHeroes;

    public bool IsStarted
    {
        get;
        protected set;
    }

    public bool IsFinished
    {
        get;
        protected set;
    }

    public System.Action<TutorialStep> OnFinished;

    public virtual void StartStep()
    {
        if (IsStarted)
        {
            Debug.LogError("Step " + this.gameObject.GetFullPath() + " already started");
            return;
        }
        // When enabled, a continue is spent to bring heroes back, but only if at least one hero is
        // dead.
        if (_rezHeroes)
        {
            if (Globals.Instance.GetAllHeroes().Any(h=>h.Health.IsDead))
                Globals.Instance.ContinuesManager.UseContinue();
        }
        _onStartActivers.Apply();
        _onStartEvent?.Invoke();
        IsStarted = true;
    }

    protected virtual void FinishStep()
    {
        if (IsFinished)
        {
            Debug.LogError("Step " + this.gameObject.GetFullPath() + " already finished");
            return;
        }
        _onFinishActivers.Apply();
        _onFinishEvent?.Invoke();
        // IsFinished is set before OnFinished fires, so a handler that reenters sees the step as
        // done.
        IsFinished = true;
        OnFinished?.Invoke(this);
    }

    public virtual void SetTutorialGame(TutorialGame tutorialGame)
    {
        TutorialGame = tutorialGame;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue.CloneWithAlpha(0.5f);
        Gizmos.DrawSphere(transform.position, 0.1f);
    }
}
