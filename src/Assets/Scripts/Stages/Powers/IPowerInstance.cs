/*
 * Gets and sets the game object that a power instance is parented to.
 */
using UnityEngine;

public interface IPowerInstance
{
    GameObject PowerParent { get; }

    void SetPowerParent(GameObject parent);
}
