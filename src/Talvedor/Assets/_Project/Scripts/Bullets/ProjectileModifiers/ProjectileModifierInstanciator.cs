/*
 * Decides, for each fired projectile, whether to attach a copy of a modifier prefab. The decision
 * depends on an enabled flag, a random proc chance and, for continuous guns, a per-second proc
 * limit. The static helpers instantiate a modifier under a projectile and read a prefab's modifier
 * type without instantiating it.
 */
using System;
using UnityEngine;

public class ProjectileModifierInstanciator : MonoBehaviour
{
    [SerializeField]
    public string UniqueName;
    [SerializeField]
    private float _changeToProc = 1;

    public float ChanceToProc { get => _changeToProc; }

    [SerializeField]
    [Tooltip("0 => no time limitation")]
    private float _procPerSecond;

    [SerializeField]
    private GameObject _projectileModifierPrefab;
    public GameObject ProjectileModifierPrefab => _projectileModifierPrefab;

    public bool IsEnabled = true;

    private float _lastProcTime = 0;

    public static void InstanciateModifierOnProjectile(GameObject modifierPrefab, Projectile projectile)
    {
        // The modifier is parented to the projectile, so it moves with the projectile and is
        // destroyed along with it.
        GameObject modifierInstantiated = GameObjectFactory.Instantiate(modifierPrefab, projectile.transform.position, projectile.transform.rotation, projectile.transform);
        ProjectileModifier projectileModifier = modifierInstantiated.GetComponent<ProjectileModifier>();

        if (!projectileModifier)
        {
            Debug.LogError($"No projectile modifier on the prefab: {modifierInstantiated.name}.");
        }
        // Activated explicitly, so a prefab stored inactive still runs once attached.
        projectileModifier.gameObject.SetActive(true);

        projectile.AddMofifier(projectileModifier);
    }

    public void InstanciateModifierToProjectileIfWanted(Projectile projectile)
    {
        if (!IsEnabled)
            return;

        // The time limit only applies to ContinuousGun. With 4 procs per second, at least 0.25 s
        // must pass between procs. A value of 0 turns the limit off.
        if (projectile.GetParentWeapon() is ContinuousGun && _procPerSecond > 0 && Time.time - _lastProcTime < 1 / _procPerSecond)
            return;

        // Random.value lies in [0, 1]. A chance of 1 always procs, and 0.3 procs on about 30% of
        // projectiles.
        if (UnityEngine.Random.value > _changeToProc)
        {
            return;
        }

        // Recorded only when a proc actually happens, so rolls that fail do not delay the next
        // one.
        _lastProcTime = Time.time;

        InstanciateModifierOnProjectile(_projectileModifierPrefab, projectile);
    }

    /// <summary>
    /// Gets the modifier's type from the prefab itself, without creating an instance.
    /// </summary>
    public static Type GetProjectileModifierType(GameObject prefab)
    {
        ProjectileModifier projectileModifier = prefab.GetComponent<ProjectileModifier>();
        if (!projectileModifier)
        {
            Debug.LogError($"({prefab.name}) No projectile modifier on the prefab.");
        }

        return projectileModifier.GetType();
    }

    public Type GetProjectileModifierType()
    {
        return GetProjectileModifierType(_projectileModifierPrefab);
    }

}
