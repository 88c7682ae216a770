/*
 * GhostEagle adds no behaviour of its own to MovingAttackingPet.
 */
using UnityEngine;

public class GhostEagle : MovingAttackingPet
{
}
