/*
 * Reacts to projectile impacts and contacts on this object. Zero-damage hits can be filtered out
 * for immune or ignored sources, with "Dodge" or "Imune" text shown instead. Otherwise it takes a
 * color from the source, plays pooled particles and a random sound at the contact point, and can
 * spawn a damage number. It can also flash renderer materials. Awake snapshots the original shared
 * materials once, and ResetOnHitChanges restores them by index. _receivedFatalHit carries state
 * from one call to the next so repeated hits on an already dead target are dropped.
 */
using System;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class ProjectileImpactHandler : MonoBehaviour
{
    [SerializeField] private ProjectileImpactData _projectileImpactData;
    [SerializeField] private bool _doSpawnPopText = false;
    [SerializeField] private bool _ignoreIfNoDamage = false;
    /// <summary>
    /// The flag applies if either the local toggle or the data asset asks for it. When the data
    /// asset is null, only the local toggle counts.
    /// </summary>
    private bool IgnoreIfNoDamage => _ignoreIfNoDamage || _projectileImpactData && _projectileImpactData.IgnoreIfNoDamage;
    [SerializeField] private bool _changeRenderer = false;
    [SerializeField] private Material _onHitMaterial;
    [SerializeField, Tooltip("If empty and changeRenderer is on. Will be filled with all children renderers.")] private Renderer[] _onHitRenderersToModify;
    [SerializeField, Tooltip("If null it will use that object collider. Usefull if hitbox not the same as the model's hitbox")] private Collider _impactParticleCollider;
    [SerializeField] private float _scale = 1f;
    [SerializeField] private bool _changeRendererOnFatalBlow = true;
    /// <summary>
    /// Holds one sharedMaterials array per entry of _onHitRenderersToModify, in the same order.
    /// Call UpdateKepMaterials again after changing those renderers' materials from elsewhere, or
    /// each reset will bring back the old snapshot.
    /// </summary>
    private Material[][] _originalMaterials;

    private static readonly Unity.Profiling.ProfilerMarker _profileImpact = new("ProjectileImpactHandler.HandleImpact");
    private static readonly Unity.Profiling.ProfilerMarker _profileImpactImune = new("ProjectileImpactHandler.ImpactImune");
    private static readonly Unity.Profiling.ProfilerMarker _profileImpactSpawnText = new("ProjectileImpactHandler.ImpactSpawnText");
    private static readonly Unity.Profiling.ProfilerMarker _profileImpactGetColor = new("ProjectileImpactHandler.ImpactGetColor");
    private static readonly Unity.Profiling.ProfilerMarker _profilePopParticles = new("ProjectileImpactHandler.ImpactPopParticles");
    private static readonly Unity.Profiling.ProfilerMarker _profileChangeMaterial = new("ProjectileImpactHandler.ImpactChangeMaterial");

    private class MaterialInfo
    {
        public Color? Color;
        public Color? EmissionColor;

        public MaterialInfo(Material material)
        {
            Color = material.GetColorIfExists();
            EmissionColor = material.GetEmissionColorIfEnabled();
        }

        public void ApplyTo(Material material)
        {
            material.SetColor(Color);
            material.SetEmissionColor(EmissionColor);
        }
    }

    private void Awake()
    {
        if (_changeRenderer)
        {

            if (_onHitRenderersToModify.Length == 0)
            {
                // Includes inactive children. It skips renderers whose parent's name contains
                // "sliceds", but keeps renderers that have no parent.
                _onHitRenderersToModify = GetComponentsInChildren<Renderer>(true).Where(r => r.transform.parent == null || !r.transform.parent.name.Contains("sliceds")).ToArray();
                if (_onHitRenderersToModify.Length >= 3)
                {
                    Debug.LogWarning($"In gameobject {this.name} you have {_onHitRenderersToModify.Length} renderers on which you want to modify the value. That will takes too much time. Try to specify what you want yourself on the {nameof(_onHitRenderersToModify)} property. Found renderers: {_onHitRenderersToModify.Select(r => r.name).ToStringWithSeparator(',')}");
                }
            }

            // Must run after the renderer list is final, because the snapshot is taken index by
            // index.
            UpdateKepMaterials();
        }
    }

    public void UpdateKepMaterials()
    {
        if (_onHitRenderersToModify != null)
        {
            _originalMaterials = _onHitRenderersToModify.Select(r => r.sharedMaterials).ToArray();
        }
    }

    private void SpawnPopText(string text, float scale, Color color, Vector3 position)
    {
        using (_profileImpactSpawnText.Auto())
        {
            Globals.Instance.DamagePopTextFactory.SpawnPopText(text, scale, color, position);
        }
    }

    private Vector3 GetClosestPointOnBounds(Vector3 sourcePosition)
    {
        // Uses the override collider if one is set. Otherwise it takes the colliders on this
        // object only, not on its children.
        Collider[] colliders = _impactParticleCollider ? new Collider[] { _impactParticleCollider } : GetComponents<Collider>();
        Vector3 closestBounds = sourcePosition;
        // The search starts at 999 units. With no colliders, or none closer than that, the source
        // position itself is returned.
        var minDist = 999f;

        foreach (Collider col in colliders)
        {
            var point = col.ClosestPointOnBounds(sourcePosition);
            var dist = (sourcePosition - point).magnitude;

            if (dist < minDist)
            {
                minDist = dist;
                closestBounds = point;
            }
        }

        return closestBounds;
    }


    /// <summary>
    /// Set at the end of each HandleImpact to whether the target was dead. The next hit then finds
    /// it true and returns early while Health still reports dead. If Health has revived, the flag
    /// is cleared and the hit proceeds normally.
    /// </summary>
    private bool _receivedFatalHit = false;

    private void HandleImpact(GameObject source, Vector3 sourcePosition, GameObject particlePrefab, float damage, Vector3? contactPoint, Vector3? normal)
    {
        using var _ = _profileImpact.Auto();
        var health = GetComponent<Health>();

        using (_profileImpactImune.Auto())
        {
            // Immune and ignored sources are only checked for zero-damage hits on objects with
            // Health. A damaging hit skips this block entirely.
            if (damage == 0f && health)
            {
                if (health.IsIgnored(source))
                {
                    return;
                }

                if (health.IsImuneTo(source))
                {
                    // A hero whose dash is active shows "Dodge" in the hero's main color. Any
                    // other immune case shows "Imune" in white, and both cases stop here.
                    if (TryGetComponent(out Hero hero) && hero.GetDashPower().IsActive)
                    {
                        SpawnPopText(LocalizedStringDictionary.Dodge, 1f, hero.GetColorInfo().MainColor, sourcePosition);
                        return;
                    }

                    SpawnPopText(LocalizedStringDictionary.Imune, 1f, Color.white, sourcePosition);
                    return;
                }
            }
        }

        // Runs after the immunity check. A zero-damage hit from a source that is neither ignored
        // nor immune still plays effects, unless this option is on.
        if (IgnoreIfNoDamage && damage == 0f)
        {
            return;
        }

        if (health && _receivedFatalHit)
        {
            // The hit is a dupe
            if (health.IsDead)
            {
                return;
            }

            _receivedFatalHit = false;
        }

        if (contactPoint.HasValue == false)
        {
            // Impacts with no explicit point, such as OnContact, fall back to the nearest collider
            // bounds.
            contactPoint = GetClosestPointOnBounds(sourcePosition);
        }

        var doUseColorInfo = false;

        var mainColor = Color.white;
        var emitiveColor = Color.white;
        ColorInfoData colorInfoData = null;

        // The first source component that matches wins, tried in this order: IHaveColorInfoData,
        // IHaveColorInfo, IHaveColor (where emissive equals main), ColorInfo, then IHaveColorInfo
        // on the stats container. If none matches, both colors stay white and doUseColorInfo stays
        // false, which blocks the fatal-blow material swap.
        using (_profileImpactGetColor.Auto())
        {
            if (source.TryGetComponent(out IHaveColorInfoData colorInfoComponent))
            {
                ColorInfoData colorInfo = colorInfoComponent.GetColorInfoData();
                mainColor = colorInfo.MainColor;
                emitiveColor = colorInfo.EmitiveColor;
                doUseColorInfo = true;
            }
            else if (source.TryGetComponent(out IHaveColorInfo colorInfoHaveComponent))
            {
                ColorInfo colorInfo = colorInfoHaveComponent.GetColorInfo();
                mainColor = colorInfo.MainColor;
                emitiveColor = colorInfo.EmitiveColor;
                doUseColorInfo = true;
            }
            else if (source.TryGetComponent(out IHaveColor haveColorComponent))
            {
                mainColor = haveColorComponent.GetColor();
                emitiveColor = mainColor;
                doUseColorInfo = true;
            }
            else if (source.TryGetComponent(out ColorInfo colorInfoOnlyComponent))
            {
                mainColor = colorInfoOnlyComponent.MainColor;
                emitiveColor = colorInfoOnlyComponent.EmitiveColor;
                doUseColorInfo = true;
            }
            else if (source.TryGetComponent(out Stats.IGetableStatsContainer statsContainer) && statsContainer.StatsContainer && statsContainer.StatsContainer.TryGetComponent(out IHaveColorInfo colorInfoHaveComponentBis))
            {
                mainColor = colorInfoHaveComponentBis.GetColorInfo().MainColor;
                emitiveColor = colorInfoHaveComponentBis.GetColorInfo().EmitiveColor;
                doUseColorInfo = true;
            }

            // colorInfoData describes this target's own color, not the source's. It only tints the
            // spawned particles, while the source colors drive the materials and the pop text.
            if (TryGetComponent(out IHaveColorInfoData ownColorInfoDataComponent))
            {
                colorInfoData = ownColorInfoDataComponent.GetColorInfoData();
            }
            else
            {
                var haveColorInfo = GetComponentInParent<ColorInfo>();
                if (haveColorInfo)
                {
                    colorInfoData = haveColorInfo.Data;
                }
            }
        }

        // Reads Health as it stands when this handler runs. This one value selects the death
        // particles, death sounds and death material, and it also updates _receivedFatalHit.
        var isDead = health && health.IsDead;

        using (_profilePopParticles.Auto())
        {
            if (particlePrefab != null)
            {
                Quaternion rotation;

                // A supplied normal takes priority. When both positions are equal, identity is
                // used, because a zero direction cannot feed LookRotation.
                if (normal.HasValue)
                {
                    rotation = Quaternion.LookRotation(normal.Value);
                }
                else if (transform.position == source.transform.position)
                {
                    rotation = Quaternion.identity;
                }
                else
                {
                    rotation = Quaternion.LookRotation(Vector3Utils.GetVectorToOtherWithSameY(transform.position, source.transform.position), Vector3.up); // We want this particle to see the enemie
                }

                GameObject vfx = Globals.Instance.ReusableImpactEffect.PlayEffect(particlePrefab, contactPoint.Value, rotation);
                // Both the impact and the death effects come from a pool, so the scale is set
                // again on every play.
                vfx.transform.localScale = Vector3.one * _scale;

                // Both callers return early when _projectileImpactData is null, so it can be read
                // here without a check.
                if (colorInfoData != null && _projectileImpactData.ChangeColorWithEntityColor)
                {
                    VisualEffectWrapper visual = vfx.GetComponentInChildren<VisualEffectWrapper>();
                    if (visual)
                    {
                        visual.SetVector4("color", colorInfoData.MainColor);
                    }

                    ParticleSystem particle = vfx.GetComponentInChildren<ParticleSystem>();
                    if (particle)
                    {
                        var main = particle.main;
                        main.startColor = colorInfoData.MainColor;
                    }
                }
            }

            // Death particles play in addition to the regular impact particles, not instead of
            // them.
            if (isDead && _projectileImpactData.DeathParticlesPrefab)
            {
                GameObject deathVfx = Globals.Instance.ReusableImpactEffect.PlayEffect(_projectileImpactData.DeathParticlesPrefab, contactPoint.Value, _projectileImpactData.DeathParticlesPrefab.transform.rotation);
                deathVfx.transform.localScale = Vector3.one * _scale;

                if (colorInfoData != null && _projectileImpactData.ChangeColorWithEntityColor)
                {
                    VisualEffectWrapper visual = deathVfx.GetComponentInChildren<VisualEffectWrapper>();
                    if (visual)
                    {
                        visual.SetVector4("color", colorInfoData.MainColor);
                    }

                    ParticleSystem particle = deathVfx.GetComponentInChildren<ParticleSystem>();
                    if (particle)
                    {
                        var main = particle.main;
                        main.startColor = colorInfoData.MainColor;
                    }
                }
            }
        }

        // Picks a random float between Pitch.x and Pitch.y.
        var pitch = UnityEngine.Random.Range(_projectileImpactData.Pitch.x, _projectileImpactData.Pitch.y);

        AudioClip soundToUse;
        // Death sounds are used only when the target is dead and the list has at least one entry.
        // Otherwise the regular impact list is used.
        if (isDead && _projectileImpactData.DeathSounds != null && _projectileImpactData.DeathSounds.Any())
        {
            soundToUse = _projectileImpactData.DeathSounds.TakeOneRandom();
        }
        else
        {
            soundToUse = _projectileImpactData.ImpactSounds.TakeOneRandom();
        }

        // Unity's boolean test on the clip: when no clip was picked, no sound plays.
        if (soundToUse)
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(soundToUse, contactPoint.Value, pitch: pitch);
        }

        if (_doSpawnPopText)
        {
            SpawnDamagePopText(damage, contactPoint.Value, mainColor);
        }

        using (_profileChangeMaterial.Auto())
        {
            if (_changeRenderer)
            {
                // StopAllCoroutines cancels the pending revert from an earlier hit, and
                // ResetOnHitChanges restores the snapshot first. Each hit therefore starts from
                // the original materials. Note that it stops every coroutine on this component,
                // not only the revert.
                StopAllCoroutines();
                ResetOnHitChanges();

                // A living target always flashes. A dead one gets the death material only when
                // _changeRendererOnFatalBlow is on and a source color was found.
                if (isDead == false || (isDead && _changeRendererOnFatalBlow && doUseColorInfo))
                {
                    foreach (Renderer item in _onHitRenderersToModify)
                    {
                        if (item)
                        {
                            // The material set comes from _onHitMaterial when one is assigned,
                            // otherwise from the renderer's first shared material, tinted with the
                            // source colors.
                            var materialsToTake = _onHitMaterial
                                ? Globals.Instance.ReusableProjectileImpactMaterials.GetImpactMaterials(_onHitMaterial, mainColor, emitiveColor)
                                : Globals.Instance.ReusableProjectileImpactMaterials.GetImpactMaterials(item.sharedMaterial, mainColor, emitiveColor);

                            if (isDead)
                            {
                                // When the object is split on death, the death material goes to
                                // the MeshSplitter for the sliced pieces instead of this renderer.
                                if (GetComponent<SplitMeshOnDeath>() && TryGetComponent(out MeshSplitter meshSplitter))
                                {
                                    meshSplitter.SetMaterialToApplyOnSlicedObject(materialsToTake.DeathMaterial);
                                }
                                else
                                {
                                    // The replacement array is built from the current slot count,
                                    // so the renderer keeps the same number of material slots.
                                    item.sharedMaterials = item.sharedMaterials.Length.YieldCount(materialsToTake.DeathMaterial).ToArray();
                                }
                            }
                            else
                            {
                                item.sharedMaterials = item.sharedMaterials.Length.YieldCount(materialsToTake.HitMaterial).ToArray();
                            }
                        }
                    }
                }

                // The revert is scheduled only for living targets. A dead target keeps its death
                // material.
                if (!isDead)
                {
                    CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.25f, ResetOnHitChanges);
                }
            }
        }
        _receivedFatalHit = isDead;
    }

    private void SpawnDamagePopText(float damage, Vector3 position, Color sourceColor)
    {
        float scale;

        // Damage below 1 uses 0.5. From 1 upward, the scale grows linearly from 0.5 to 1.5 and
        // caps at 10 damage. For example, 4 damage gives Lerp(0.5, 1.5, 0.4), which is 0.9, and 20
        // damage clamps to 1.5.
        if (damage < 1f)
        {
            scale = 0.5f;
        }
        else
        {
            scale = Mathf.Lerp(0.5f, 1.5f, Mathf.Clamp(damage / 10f, 0f, 1f));
        }

        string damageText = GetDamagePopText(damage);

        // Offsets the text randomly by up to 0.15 units, so numbers from rapid hits don't stack on
        // one spot.
        Vector3 popTextPosition = position + (UnityEngine.Random.insideUnitSphere * 0.15f);
        SpawnPopText(damageText, scale, sourceColor, popTextPosition);
    }

    private string GetDamagePopText(float damage)
    {
        string text;

        // Below 100, the number uses the "0.#" format helper with 40% of the prefab font size.
        // From 100 upward, it is rounded to a whole number, so 149.6 shows "150".
        if (damage < 100f)
        {
            var fontSize = Globals.Instance.DamagePopTextFactory.PrefabFontSize * 0.4f;
            text = damage.GetSmallNumberAfterCommaString(fontSize, "0.#");
        }
        else
        {
            text = Mathf.RoundToInt(damage).ToString();
        }

        return text;
    }

    /// <summary>
    /// Pairs each renderer with its snapshot by index. Renderers destroyed since Awake are skipped.
    /// </summary>
    private void ResetOnHitChanges()
    {
        for (var i = 0; i < _onHitRenderersToModify.Length; i++)
        {
            Renderer renderer = _onHitRenderersToModify[i];
            if (renderer)
            {
                renderer.sharedMaterials = _originalMaterials[i];
            }
        }
    }

    /// <summary>
    /// Passes no contact point or normal. The point therefore comes from the nearest bounds, and
    /// the rotation turns toward the source.
    /// </summary>
    public void OnContact(GameObject source, Vector3 sourcePosition, float damage)
    {
        if (!_projectileImpactData)
        {
            Debug.LogWarning("No data");
            return;
        }

        HandleImpact(source, sourcePosition, _projectileImpactData.ContactParticlesPrefab, damage, null, null);
    }

    /// <summary>
    /// The projectile's current position serves as the source position for the immunity text and
    /// the bounds fallback.
    /// </summary>
    public void OnImpact(GameObject projectile, float damage, Vector3? contactPosition = null, Vector3? normal = null)
    {
        if (!_projectileImpactData)
        {
            Debug.LogWarning($"({gameObject.GetFullPath()}) : No data");
            return;
        }

        HandleImpact(projectile, projectile.transform.position, _projectileImpactData.ParticlesPrefab, damage, contactPosition, normal);
    }
}
