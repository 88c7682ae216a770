/*
 * A chest whose content is a power object: Initialize instantiates a fixed or random power under
 * the spawn parent. Each take either swaps it with the hero's current power or, when both share a
 * name, moves usages onto the hero's power. A swap can leave the hero's old power in the chest, so
 * the chest becomes empty only when nothing comes back or all usages are transferred.
 */
using System;
using UnityEngine;

public class PowerChest : Chest
{
    [SerializeField]
    private SN<int> _forceUsageCount = (SN<int>)default(int?);

    [SerializeField]
    private GameObject _prefab;
    [SerializeField]
    private GameObject _spawnedGameObject;
    private Power _power;
    public Power Power => _power;

    protected override void InternalInitialize(System.Random random)
    {
        var prefab = _prefab;
        if(!prefab)
		{
            // With no fixed prefab, one is drawn from the global pool using the chest's random
            // source.
            prefab = Globals.Instance.PowerPrefabs.AllPrefabs.TakeOneRandom(random);
        }
        
        _spawnedGameObject = GameObjectFactory.Instantiate(
            prefab,
            _spawnParent.transform.position,
            _spawnParent.transform.rotation,
            _spawnParent
        );
        _power = _spawnedGameObject.GetComponent<Power>();

        if(_forceUsageCount.HasValue)
        {
            _power.SetUsageCount(_forceUsageCount.Value);
        }
    }

    /// <summary>
    /// The power already exists from InternalInitialize, so opening adds nothing.
    /// </summary>
    protected override void InternalSpawnObject()
    {
    }

    private void SetNoPower()
    {
        _power = null;
        _spawnedGameObject = null;
        SetEmpty();
    }

    private bool ReplacePower(Hero hero)
    {
        if (!hero.CanReplacePower())
        {
            return false;
        }

        var parent = _spawnParent;
        var oldPower = _power;
        // The hero hands back a power or null in exchange; a returned power is reparented into the
        // chest slot at local origin with unit scale.
        _power = hero.ReplacePower(oldPower, false);
        Debug.Log($"Chest took by {hero.PlayerIndex}. Replace {(oldPower != null ? oldPower.Name : "null")} by {(_power != null ? _power.Name : "null")}");
        if (_power)
        {
            _spawnedGameObject = _power.gameObject;
            _spawnedGameObject.transform.SetParent(parent, true);
            _spawnedGameObject.transform.localPosition = Vector3.zero;
            _spawnedGameObject.transform.localRotation = Quaternion.identity;
            _spawnedGameObject.transform.localScale = Vector3.one;
            SetNotEmpty();
        }
        else
        {
            SetNoPower();
        }
        // True once the hero could swap, even if the chest ended up empty.
        return true;
    }


    /// <summary>
    /// Example: a chest power with 3 usages and a hero accepting 2 removes 2 here and keeps 1; if
    /// all 3 are accepted the chest power is destroyed and the chest emptied. Returns whether
    /// anything moved.
    /// </summary>
    private bool GivePowerUsage(Hero hero)
    {
        var used = hero.GetMainPower().AddUsage(_power.GetUsageCount());
        _power.RemoveUsage(used);
        if (_power.GetUsageCount() <= 0)
        {
            Destroy(_power.gameObject);
            SetNoPower();
        }
        return used > 0;
    }

    protected override bool InternalHeroTake(Hero hero)
    {
        Power mainPower = hero.GetMainPower();


        bool replaced;
        // Swapping applies when either side has no power or their names differ; equal names merge
        // usages.
        if (mainPower == null || _power == null || mainPower.Name != _power.Name)
        {
            replaced = ReplacePower(hero);
        }
        else
        {
            replaced = GivePowerUsage(hero);
        }
        return replaced;
    }

    public override void Open(GameObject source = null)
    {
        base.Open(source);

        if(source && source.TryGetComponent<Hero>(out var hero))
		{
            hero.HeroSoundsPlayer.PlayOpenPowerChest();
        }
    }
}
