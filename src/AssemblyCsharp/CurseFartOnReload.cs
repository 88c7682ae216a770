/*
 * Makes each hero's completed reload play a random sound and leave a poison puddle that grows in
 * and starts applying effects only after a short delay. Start hooks every hero's range weapon and
 * adds a tagged modifier that turns off the weapon's end-of-reload sound. OnDestroy removes both,
 * using the same tag.
 */
using DG.Tweening;
using UnityEngine;

public class CurseFartOnReload : Curse
{
    [SerializeField] AudioClip[] _sounds;
    [SerializeField] GameObject _poisonPuddlePrefab;
    /// <summary>
    /// Only heroes present at Start are hooked.
    /// </summary>
    void Start()
    {
        foreach (var hero in Globals.Instance.GetAllHeroes())
        {
            RangeWeapon weapon = hero.GetRangeWeapon();
            weapon.OnReloadCompleted += OnCompleteReload;
            weapon.EndSoundReloadEnabledModifiers.AddSet(false, "ForFartSound");
        }
    }

    protected override void OnDestroy()
    {
        // Skips cleanup when Globals is already gone, as during scene teardown.
        if (!Globals.Instance)
        {
            return;
        }

        foreach (var hero in Globals.Instance.GetAllHeroes())
        {
            RangeWeapon weapon = hero.GetRangeWeapon();
            weapon.OnReloadCompleted -= OnCompleteReload;
            weapon.EndSoundReloadEnabledModifiers.RemoveAll("ForFartSound");
        }
    }

    void OnCompleteReload(RangeWeapon weapon)
    {
        //play sounds, get a random one of them
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_sounds.TakeOneRandom(),weapon.transform.position, 1f);
        
        //invoke poison prefab
        GameObject instance = GameObjectFactory.Instantiate(_poisonPuddlePrefab, weapon.transform.position.WithY(_poisonPuddlePrefab.transform.position.y),
            Quaternion.identity, Globals.Instance.CurrentLevel.NoRoomParent);
        
        //enlarge the poison with juice, give base scale
        float duration = 0.25f;
        // The scale-in lasts startDelay, 0.5 s, while effects return after duration, 0.25 s, so
        // the puddle starts working at about half of its tween.
        float startDelay = 0.5f;
        // The prefab's own X scale is the target, and growth is uniform from zero.
        float endScale = instance.transform.localScale.x;
        instance.transform.localScale = Vector3.zero;
        instance.transform.DOScale(endScale, startDelay).SetEase(Ease.OutBounce);
        
        //disable poison effects
        EntityModifierZoneApplier zoneApplier = instance.GetComponent<EntityModifierZoneApplier>();
        // Disabled right away so the puddle applies nothing during its first 0.25 seconds.
        zoneApplier.enabled = false;
        
        //start Coroutine for after some seconds, reenable poison effect
        CoroutineUtils.StartCoroutineDoAfterXSec(this, duration, () =>
        {
            zoneApplier.enabled = true;
        });
    }
}
