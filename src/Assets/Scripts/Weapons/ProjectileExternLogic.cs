/*
 * Lets a hit collider take over projectile hits completely, because HandleCollision calls
 * OnCollision instead of running its own logic.
 */
using System;
using UnityEngine;

public class ProjectileExternLogic : MonoBehaviour
{
    public Action<Projectile> OnCollision;
}
