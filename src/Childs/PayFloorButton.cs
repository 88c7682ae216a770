/*
 * A paid floor button: it shows its coin price, colours itself by whether the global wallet can
 * cover that price, and takes the coins and unlocks each linked IUnlockable when a hero with
 * enough coins steps on it. Start labels the button, sets the first state, hooks the FloorButton's
 * hero-enter event and resolves the unlockables from the assigned GameObjects. OnEnable and
 * OnDisable subscribe and unsubscribe to wallet coin changes, so the colour follows the balance
 * while the button is active. After a payment, _hasPaid freezes the state and the component
 * removes itself along with its outline.
 */
using System.Linq;
using EPOOutline;
using UnityEngine;

public class PayFloorButton : MonoBehaviour
{
    [SerializeField] private int _coinValue = 5;
    [SerializeField] private FloorButton _floorButton;
    [SerializeField] private GameObject[] _unlockablesGameObjects;
    /// <summary>
    /// Resolved once in Start, in the same order as _unlockablesGameObjects; OnHeroEnter unlocks
    /// all of them.
    /// </summary>
    private IUnlockable[] _unlockables;
    [SerializeField] private AudioClip _paySound;
    [SerializeField] private Outlinable _outlinable;

    [Header("Animation")]
    [SerializeField] private TweenEffectsPlayer _tweenEffectPlayer;
    [SerializeField] private ParticleSystem _onPayParticles;

    /// <summary>
    /// Guard so SubscribeToWallet adds the OnCoinChange handler at most once, even though OnEnable
    /// can run more than once.
    /// </summary>
    bool _isSubscribeToWalled;
    /// <summary>
    /// Set after a successful payment; it blocks later state updates and any repeat payment.
    /// </summary>
    bool _hasPaid;

    private void Start()
    {
        _hasPaid = false;
        _isSubscribeToWalled = false;
        // The price text embeds a sprite tag after the number, e.g. 5 becomes "5<sprite index=0>".
        _floorButton.SetText(_coinValue + "<sprite index=0>");
        UpdateButtonState();
        _floorButton.OnHeroEnter += OnHeroEnter;
        _unlockables = _unlockablesGameObjects.Select(u => u.GetComponent<IUnlockable>()).ToArray();
        // This only logs a warning; the payment path still unlocks the listed objects.
        if(_unlockables.Any(c => !c.IsLocked))
        {
            Debug.LogWarning(name + " Pay button with not locked unlockable?");
        }
    }

    private void Destroy()
    {
        UnSubscribeToWallet();
        _floorButton.OnHeroEnter -= OnHeroEnter;
    }

    private void SubscribeToWallet()
    {
        if(_isSubscribeToWalled)
        {
            return;
        }
        _isSubscribeToWalled = true;
        Globals.Instance.Wallet.OnCoinChange += OnCoinChange;
    }

    private void UnSubscribeToWallet()
    {
        _isSubscribeToWalled = false;
        // Uses Unity's bool conversion on Globals.Instance so unsubscribing during teardown skips
        // a destroyed Globals.
        if (Globals.Instance)
        {
            Globals.Instance.Wallet.OnCoinChange -= OnCoinChange;
        }
    }
    private void OnCoinChange(int coins)
    {
        UpdateButtonState();
    }

    private void OnEnable()
    {
        UpdateButtonState();
        SubscribeToWallet();
    }

    private void OnDisable()
    {
        UnSubscribeToWallet();
    }

    private void UpdateButtonState()
    {
        if (_hasPaid)
        {
            return;
        }
        // Example: with _coinValue 5 and a balance of 4 the button becomes Disable with the NotOK
        // colour, and the outline gets that colour multiplied by 1.5.
        bool canPay = Globals.Instance.Wallet.CanPay(_coinValue);
        _floorButton.SetState(canPay ? FloorButton.State.Activable : FloorButton.State.Disable);
        Color color = canPay ? ColorPalette.OK : ColorPalette.NotOK;
        _floorButton.SetTextColor(color);
        _outlinable.OutlineParameters.Color = color.Multiply(1.5f);
    }

    private void OnHeroEnter(Hero obj)
    {
        if (_hasPaid)
        {
            Debug.LogWarning("How can we pay again ?");
            return;
        }

        // Stops listening before paying, so the coin change from RemoveCoin does not restyle the
        // button.
        UnSubscribeToWallet();
        if (!Globals.Instance.Wallet.CanPay(_coinValue))
        {
            Debug.LogWarning("Button is active but we can't pay ?");
            return;
        }

        Globals.Instance.Wallet.RemoveCoin(_coinValue);
        if (_paySound)
        {
            Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_paySound);
        }
        
        foreach (IUnlockable unlockable in _unlockables)
        {
            unlockable.Unlock();
        }
        _tweenEffectPlayer.PlayHideAnimation();
        _onPayParticles.Play();
        _floorButton.SetState(FloorButton.State.Disable);
        // Passes this component and the outline rather than the GameObject, so the hide animation
        // and particles started above belong to objects that are not passed here.
        GameObjectFactory.Destroy(this);
        GameObjectFactory.Destroy(_outlinable);
        GamepadShakersManager.Instance.ShakeAll(low: 0f, high: 0.5f, duration: 0.5f);
        _hasPaid = true;
    }

}
