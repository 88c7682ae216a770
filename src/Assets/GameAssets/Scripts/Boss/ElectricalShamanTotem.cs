/*
 * Links this totem to the boss, and optionally to other totems, with damage-per-second lightning
 * while its power is on. StartPower reuses the serialized lightning for the boss link. When
 * linking to totems, it clones that lightning once for each totem the boss already has and once
 * for each totem the boss adds later through OnPutNewTotem. Each clone is stored under its target
 * totem, so that totem's OnDie destroys only its own clone. EndPower hides the boss link and
 * releases one hold on the boss's shared lightning sound; in linking mode it also destroys every
 * clone and drops all subscriptions.
 */
using System.Collections.Generic;

using UnityEngine;

public class ElectricalShamanTotem : ShamanTotem
{
    [SerializeField] private DamagePerSecondLightning _lightning;
    [SerializeField] private bool _lightningToOtherTotems;

    /// <summary>
    /// Clones keyed by their target totem; Dictionary.Add throws on a duplicate key, so a totem can
    /// be linked only once per power period.
    /// </summary>
    private Dictionary<ShamanTotem, DamagePerSecondLightning> _lightnings;

    protected override void Awake()
    {
        base.Awake();

        _lightnings = new Dictionary<ShamanTotem, DamagePerSecondLightning>();
    }

    private void GenerateLightningToTotem(ShamanTotem shamanTotem)
    {
        // The clone goes under the same parent as the template and is activated explicitly,
        // because EndPower leaves the template inactive and the copy would inherit that.
        GameObject go = GameObjectFactory.Instantiate(_lightning.gameObject, _lightning.transform.parent, GameObjectFactory.PositionType.Original);
        go.SetActive(true);
        DamagePerSecondLightning lightning = go.GetComponent<DamagePerSecondLightning>();
        lightning.Generate(ThisMeshRendererGameObject, shamanTotem.ThisMeshRendererGameObject);
        _lightnings.Add(shamanTotem, lightning);
        shamanTotem.OnDie += OnTotemDie;
    }

    public override void StartPower()
    {
        base.StartPower();

        _lightning.gameObject.SetActive(true);
        // The boss end of the link is the object holding the first SkinnedMeshRenderer found among
        // the boss's children.
        _lightning.Generate(ThisMeshRendererGameObject, _shamanBoss.gameObject.GetComponentInChildren<SkinnedMeshRenderer>().gameObject);
        _shamanBoss.PlayLightningSound();

        if (_lightningToOtherTotems)
        {
            foreach (ShamanTotem shamanTotem in _shamanBoss.GetShamanTotems())
            {
                GenerateLightningToTotem(shamanTotem);
            }

            _shamanBoss.OnPutNewTotem += OnNewTotem;
        }
    }

    private void OnNewTotem(ShamanTotem totem)
    {
        GenerateLightningToTotem(totem);
    }

    private void OnTotemDie(ShamanTotem totem)
    {
        // Totems that were never linked, or that die after EndPower has cleared the dictionary,
        // are ignored.
        if (!_lightnings.ContainsKey(totem))
        {
            return;
        }

        GameObjectFactory.Destroy(_lightnings[totem].gameObject);
        _lightnings.Remove(totem);
    }

    public override void EndPower()
    {
        base.EndPower();

        _lightning.gameObject.SetActive(false);
        _shamanBoss.StopLighningSound();

        if (_lightningToOtherTotems)
        {
            foreach (KeyValuePair<ShamanTotem, DamagePerSecondLightning> lightning in _lightnings)
            {
                GameObjectFactory.Destroy(lightning.Value.gameObject);
                lightning.Key.OnDie -= OnTotemDie;
            }

            _lightnings.Clear();

            _shamanBoss.OnPutNewTotem -= OnNewTotem;
        }
    }
}
