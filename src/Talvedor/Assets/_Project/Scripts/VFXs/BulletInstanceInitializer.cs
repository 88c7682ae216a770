/*
 * Builds a per-weapon copy of the projectile prefab under an inactive "Prefabs" child. The copy's
 * start and collision effects are instantiated beside it and tinted with the weapon's main color.
 * The weapon is then switched to use this copy as its projectile prefab. Awake runs setup at once
 * if the weapon is already initialized, and otherwise waits for the weapon's OnInitialized event.
 * OnDestroy unsubscribes and destroys the copies.
 */
using UnityEngine;

public class BulletInstanceInitializer : MonoBehaviour
{
    [SerializeField]
    private RangeWeapon _weapon;
    private GameObject _prefabParent;

    private void Awake()
    {
        // Handles both orders in which Awake and the weapon's initialization can happen.
        if (_weapon.Initialized)
            Initialize();
        else
            _weapon.OnInitialized += Initialize;
    }

    private void OnDestroy()
    {
        // Unsubscribing stops a destroyed component from being called back if the weapon
        // initializes later.
        if (_weapon)
            _weapon.OnInitialized -= Initialize;
        if(_prefabParent)
            GameObjectFactory.Destroy(_prefabParent, 0, false);
    }

    private void Initialize()
    {
        ColorInfoData colorInfo = _weapon.GetColorInfoData();

        // The parent is inactive, so the copies under it stay inactive in the hierarchy and only
        // serve as templates.
        _prefabParent = new GameObject("Prefabs");
        _prefabParent.transform.SetParent(transform);
        _prefabParent.gameObject.SetActive(false);

        GameObject projectileInstance = GameObjectFactory.Instantiate(_weapon.ProjectilePrefab, _prefabParent.transform, GameObjectFactory.PositionType.Original);

        Projectile projectile = projectileInstance.GetComponent<Projectile>();
        if (!projectile.ToInstanciateAtStartEffect)
        {
            Debug.LogWarning("No flash vfx on " + _weapon.name + "." + _weapon.ProjectilePrefab.name + " ?");
        }
        else
        {
            Debug.Log($"Instanciate {projectile.ToInstanciateAtStartEffect} under {_prefabParent.transform.name}");
            GameObject instance = GameObjectFactory.Instantiate(projectile.ToInstanciateAtStartEffect, _prefabParent.transform, GameObjectFactory.PositionType.Original);

            // The copy now refers to the instantiated effect rather than the original asset, so
            // the tint below carries over to clones.
            projectile.SetToInstanciateAtStartEffect(instance);
        }
        if (!projectile.ToInstanciateOnCollisionEffect)
        {
            Debug.LogWarning("No collision vfx on " + _weapon.name + "." + _weapon.ProjectilePrefab.name + " ?");
        }
        else
        {
            Debug.Log($"Instanciate {projectile.ToInstanciateOnCollisionEffect} under {_prefabParent.transform.name}");
            GameObject instance = GameObjectFactory.Instantiate(projectile.ToInstanciateOnCollisionEffect, _prefabParent.transform, GameObjectFactory.PositionType.Original);

            projectile.SetToInstanciateOnCollisionEffect(instance);
        }

        // Tints every settable particle system under the parent: the projectile copy and both
        // effects.
        foreach (SetableParticleSystemColor setableParticleSystemColor in _prefabParent.GetComponentsInChildren< SetableParticleSystemColor>())
        {
            setableParticleSystemColor.SetColor(colorInfo.MainColor);
        }

        // From here on, the weapon clones this tinted copy instead of the original prefab.
        _weapon.SetProjectilePrefab(projectileInstance);
    }
}
