/*
 * Base for objects a hero can take when in range of a HeroDetector. On entry, the hero gets this
 * as a takeable, unless a wall blocks the way (when _ifNoWall is set) or IsTakeableBy refuses it.
 * On exit it is always removed. Subclasses react through the virtual in, out and all-out hooks.
 * Overrides of Awake and OnDestroy must call the base so the events get subscribed and
 * unsubscribed.
 */
using Achievements;
using System.Linq;
using UnityEngine;

public abstract class TakeableWithCollider : MonoBehaviour, ITakeable
{
    [SerializeField] protected HeroDetector _heroDetector;

    [SerializeField] bool _ifNoWall = false;

    public abstract void HeroTake(Hero hero);

    protected virtual void OnHeroInCollider(Hero hero)
    {

    }

    protected virtual void OnHeroOutOfCollider(Hero hero)
    {

    }

    protected virtual void OnAllHeroesOut()
    {

    }

    protected virtual void Awake()
    {
        _heroDetector.OnHeroEntered += HandleTakeableCollision;
        _heroDetector.OnHeroLeaved += HandleTakeableStopCollision;
        _heroDetector.OnAllHeroesOut += OnAllHeroesOut;
    }
     
    protected virtual void OnDestroy()
    {
        // The detector may be destroyed first; that check skips unsubscribing.
        if (_heroDetector)
        {
            _heroDetector.OnHeroEntered -= HandleTakeableCollision;
            _heroDetector.OnHeroLeaved -= HandleTakeableStopCollision;
            _heroDetector.OnAllHeroesOut -= OnAllHeroesOut;
        }
    }

    bool WallBetweenHeroAndUs(Hero hero)
    {
        return RayCastUtils.GetAllGameObjectsBetweenTwoPos(transform.position, hero.transform.position, Globals.WallMask, null).Any();
    }

    private void HandleTakeableStopCollision(Hero hero)
    {
        hero.SetNotTakeable(this);

        OnHeroOutOfCollider(hero);
    }

    protected virtual bool IsTakeableBy(Hero hero) => true;


    private void HandleTakeableCollision(Hero hero)
    {
        // A blocking wall skips OnHeroInCollider as well, so subclasses never see that hero enter.
        if (_ifNoWall && WallBetweenHeroAndUs(hero))
            return;

        if(IsTakeableBy(hero))
        {
            hero.AddTakeable(this);
        }

        // This runs even when IsTakeableBy refuses the hero.
        OnHeroInCollider(hero);
    }
}
