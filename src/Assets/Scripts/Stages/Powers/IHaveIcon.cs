/*
 * Exposes a sprite used as the implementer's icon.
 */
using UnityEngine;

public interface IHaveIcon
{
    Sprite Icon { get; }
}
