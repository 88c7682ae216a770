/*
 * Empty shared base type for the enemy AIs that move the enemy.
 */
using UnityEngine;


public class MovementAI : EnemyAI
{
}
