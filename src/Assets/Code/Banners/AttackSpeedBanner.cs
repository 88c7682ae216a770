/*
 * Buffs heroes while they stand in the banner's area. When the HeroDetector reports an entry, it
 * multiplies move speed, adds to ranged attack speed and shortens maximum reload time, recording
 * all three in one ModifiersKeeper. When a hero leaves, those entries are removed for that hero.
 * On Start it plays a sound after 0.1 seconds. On destroy it unsubscribes and clears any modifiers
 * that remain.
 */
using Modifiers;
using UnityEngine;

public class AttackSpeedBanner : MonoBehaviour, IHaveColor
{
    public float AttackSpeedIncreaseRatio { get => _attackSpeedIncreaseRatio; }

    [SerializeField]
    private float _attackSpeedIncreaseRatio = 1.5f;
    [SerializeField]
    private HeroDetector _heroDetector;
    [SerializeField]
    private MeshRenderer[] _toApplyColorOn;
    [SerializeField]
    private ParticleSystemWrapper _particleSystem;
    [SerializeField]
    private AudioClip _soundOnStart;
    /// <summary>
    /// Shared by all heroes inside; entries are told apart by the modifier stack they were added
    /// to.
    /// </summary>
    private ModifiersKeeper _modifiersKeeper;

    private void Start()
    {
        _modifiersKeeper = new ModifiersKeeper();
        _heroDetector.OnHeroEntered += OnHeroEnter;
        _heroDetector.OnHeroLeaved += OnHeroLeave;
        CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.1f, () =>
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_soundOnStart);
        });
    }

    private void OnDestroy()
    {
        if (_heroDetector)
        {
            _heroDetector.OnHeroEntered -= OnHeroEnter;
            _heroDetector.OnHeroLeaved -= OnHeroLeave;
        }

        if (_modifiersKeeper != null)
        {
            _modifiersKeeper.ClearAllInstantiated();
        }
    }


    private void OnHeroLeave(Hero hero)
    {
        // Removes only this keeper's modifiers from the leaving hero's own stacks, so other heroes
        // inside keep their buffs.
        _modifiersKeeper.RemoveModifierInstanciatedOn<float>(hero.Movable.MoveSpeedModifierStack);
        var rangeWeapon = hero.GetRangeWeapon();
        _modifiersKeeper.RemoveModifierInstanciatedOn<float>(rangeWeapon.AttackSpeedModifier);
        _modifiersKeeper.RemoveModifierInstanciatedOn<float>(rangeWeapon.ReloadTimeMaxModifier);
    }

    private void OnHeroEnter(Hero hero)
    {
        string sourceName = "AttackSpeedBanner";
        // With the default ratio 1.5, move speed is multiplied by 2.5 and maximum reload time by 1
        // / 2.5 = 0.4. The raw 1.5 goes to attack speed as a percentage-base modifier.
        var speedRatio = 1f + _attackSpeedIncreaseRatio;
        hero.Movable.MoveSpeedModifierStack.AddMultiply(speedRatio, sourceName, modifiersKeeper: _modifiersKeeper);

        RangeWeapon rangeWeapon = hero.GetRangeWeapon();
        rangeWeapon.AttackSpeedModifier.AddPercentageBase(_attackSpeedIncreaseRatio, sourceName,modifiersKeeper: _modifiersKeeper);
        rangeWeapon.ReloadTimeMaxModifier.AddMultiply(1 / speedRatio, sourceName, modifiersKeeper: _modifiersKeeper);
    }

    /// <summary>
    /// Gives each renderer the lightened material from the colour info, and tints the particle
    /// system and its children with the main colour.
    /// </summary>
    public void SetColor(ColorInfoData colorInfo)
    {
        foreach (MeshRenderer prendered in _toApplyColorOn)
        {
            prendered.sharedMaterial = colorInfo.LightenMaterial;
        }
        _particleSystem.GetComponent<SetableParticleSystemColor>().SetThisColorAndChildren(colorInfo.MainColor);
    }

    public Color GetColor()
    {
        throw new System.NotImplementedException("Not needed");
    }
}
