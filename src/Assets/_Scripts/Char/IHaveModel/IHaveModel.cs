/*
 * Exposes the game object that serves as the implementer's model.
 */
using UnityEngine;

public interface IHaveModel
{
    GameObject Model { get; }
}
