/*
 * Kills any hero who enters the detector outright, unless that hero's health is currently immune.
 */
using UnityEngine;

public class TutorialSpears : MonoBehaviour
{
    [SerializeField]
    private HeroDetector _heroDetector;

    void Awake()
    {
        _heroDetector.OnHeroEntered += OnHeroEnter;
    }

    private void OnHeroEnter(Hero hero)
    {
        if (hero.Health.IsImune)
        {
            return;
        }
        hero.Health.SetDead(this);
    }
}
