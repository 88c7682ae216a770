/*
 * Makes every hero standing inside the fence immune to damage while they stay there. A
 * HeroDetector reports enter and leave events. Each enter adds a "set true" modifier to that
 * hero's immunity stack and records it in a ModifiersKeeper. Each leave removes the modifier the
 * keeper placed on that stack. On destroy the keeper clears everything it created, so heroes still
 * inside lose immunity. Color is pushed into the visual effect, and setting the power parent plays
 * the fence sound when the parent is a hero.
 */
using UnityEngine;

public class CircleFence : MonoBehaviour, IHaveColor, IPowerInstance
{
    [SerializeField, Tooltip("Usefull only for external callers.")] private float _radius;
    [SerializeField] private HeroDetector _heroDetector;
    [SerializeField] private VisualEffectWrapper _visualEffect;
    public float Radius { get => _radius; }
    public GameObject PowerParent { get; set; }
    /// <summary>
    /// Tracks every modifier this fence applied, so they can be removed per hero or all together.
    /// </summary>
    private Modifiers.ModifiersKeeper _modifiersKeeper;
    private void Start()
    {
        // The keeper is created before the detector events are subscribed, so enter/leave handlers
        // never see a null keeper.
        _modifiersKeeper = new();
        _heroDetector.OnHeroEntered += OnHeroEnter;
        _heroDetector.OnHeroLeaved += OnHeroLeave;
    }
    private void OnDestroy()
    {
        // Start may not have run before destruction, so the keeper can still be null here.
        if (_modifiersKeeper != null)
            _modifiersKeeper.ClearAllInstantiated();
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green.CloneWithAlpha(0.5f);
        // The gizmo multiplies the radius by the world x-scale, so it shows the scaled size rather
        // than the raw _radius.
        Gizmos.DrawSphere(transform.position, _radius * transform.lossyScale.x);
        Gizmos.DrawSphere(transform.position, 0.1f);
    }

    public void SetColor(ColorInfoData colorInfo)
    {
        _visualEffect.SetColor("Color", colorInfo.MainColor);
        _visualEffect.SetColor("EmitiveColor", colorInfo.EmitiveColor);
    }

    public Color GetColor() => throw new System.NotImplementedException("Not needed");
    private void OnHeroEnter(Hero hero)
    {
        hero.Health.ImuneModifier.AddSet(true, null, 0, _modifiersKeeper);
    }
    private void OnHeroLeave(Hero hero)
    {
        // Removes only the modifier this fence's keeper placed on this hero's immunity stack;
        // other immunity sources stay.
        _modifiersKeeper.RemoveModifierInstanciatedOn<bool>(hero.Health.ImuneModifier);
    }

    public void SetPowerParent(GameObject parent)
    {
        this.PowerParent = parent;
        // Only hero parents get the activation sound; other parents just get stored.
        if(parent.TryGetComponent<Hero>(out var hero))
        {
            hero.HeroSoundsPlayer.PlayPowerFence();
        }
    }
}
