/*
 * Base for hero modifiers: Initialize stores the hero, so subclasses must call base.Initialize
 * before using it.
 */
using UnityEngine;

public class HeroModifier: MonoBehaviour
{
    protected Hero _hero;

    protected virtual void Awake()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void Initialize(Hero hero)
    {
        _hero = hero;
    }
}
