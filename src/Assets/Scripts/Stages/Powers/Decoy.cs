/*
 * Marks a spawned decoy with the object that created it, and plays the decoy sound when that
 * object is a hero.
 */
using UnityEngine;

public class Decoy : MonoBehaviour, IPowerInstance
{
    public GameObject PowerParent { get; private set; }
    public void SetPowerParent(GameObject parent)
    {
        this.PowerParent = parent;
        if (parent.TryGetComponent<Hero>(out var hero))
        {
            hero.HeroSoundsPlayer.PlayPowerDecoy();
        }
    }
}
