/*
 * Keeps a Cinemachine target group in step with the living heroes. Awake adds every hero that is
 * not dead, hooks each hero's death and revive events, and listens to Globals for heroes joining
 * or leaving. OnDestroy removes these hooks. Each hero adds two members to the group: its
 * transform and its FrontPoint.
 */
using Cinemachine;
using System.Linq;
using UnityEngine;

public class CameraTargetGroupUpdater : MonoBehaviour
{
    [SerializeField] CinemachineTargetGroup _targetGroup = null;

    void Awake()
    {
        foreach(Hero hero in Globals.Instance.GetAllHeroes())
        {
            SubscribeToHero(hero);
            if(!hero.Health.IsDead)
                AddHero(hero);
        }

        Globals.Instance.OnHeroAdded += OnHeroAdded;
        Globals.Instance.OnHeroRemoved += OnHeroRemoved;
    }

    void OnDestroy()
    {
        // On teardown Globals may already be destroyed; in that case nothing is unhooked.
        if (!Globals.Instance)
            return;

        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            if (hero)
                UnsubscribeToHero(hero);
        }

        Globals.Instance.OnHeroAdded -= OnHeroAdded;
        Globals.Instance.OnHeroRemoved -= OnHeroRemoved;
    }
    
    void SubscribeToHero(Hero hero)
    {
        hero.Health.OnLastLifeRemoved += OnHeroDead;
        hero.Health.OnRevived += OnHeroRevived;
    }

    void UnsubscribeToHero(Hero hero)
    {
        hero.Health.OnLastLifeRemoved -= OnHeroDead;
        hero.Health.OnRevived -= OnHeroRevived;
    }

    void AddHero(Hero hero)
    {
        if (!_targetGroup)
            return;

        // Only the transform is looked up, so a hero already in the group is not added a second
        // time.
        if (_targetGroup.FindMember(hero.transform) != -1)
            return;

        // The body gets weight 1 and radius 0.25. The front point gets half that weight and no
        // radius.
        _targetGroup.AddMember(hero.transform,1f,0.25f);
        _targetGroup.AddMember(hero.FrontPoint,0.5f,0f);
    }

    void RemoveHero(Hero hero)
    {
        if (!_targetGroup)
            return;

        _targetGroup.RemoveMember(hero.transform);
        _targetGroup.RemoveMember(hero.FrontPoint);
    }

    void OnHeroDead(Health health, Component _)
    {
        // If GetAliveHeroes is empty when a death fires, the hero stays in the group, so the group
        // keeps a target.
        if (Globals.Instance.GetAliveHeroes().Count() == 0)
            return;

        RemoveHero(health.GetComponent<Hero>());
    }
    
    void OnHeroRevived(Health health)
    {
        AddHero(health.GetComponent<Hero>());
    }

    void OnHeroRemoved(Hero hero)
    {
        RemoveHero(hero);
        UnsubscribeToHero(hero);
    }

    void OnHeroAdded(Hero hero)
    {
        AddHero(hero);
        SubscribeToHero(hero);
    }
}
