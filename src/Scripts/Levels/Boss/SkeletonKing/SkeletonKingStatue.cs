/*
 * Keeps a boss statue hidden, outlined off and ignoring all damage until Activate is called.
 * Activate then shows its child object, outline, shield resetter and colored shield, and its
 * Health stops ignoring hits.
 */
using EPOOutline;
using UnityEngine;

public class SkeletonKingStatue : MonoBehaviour
{
    [SerializeField] private GameObject _toActivateWhenEnabled;
    [SerializeField] private Outlinable _outlinable;
    [SerializeField] private Health _health;
    [SerializeField] private Lightning[] _lightnings;
    [SerializeField] private ColoredShield _coloredShield;
    [SerializeField] private ColoredShieldResetter _coloredShieldResetter;
    private bool _isActivated;
    public bool IsDead => _health.IsDead;

    private void Awake()
    {
        _toActivateWhenEnabled.gameObject.SetActive(false);
        _health.AddIsIgnoredCallback(IsIgnored);
        _outlinable.enabled = false;
        _isActivated = false;
    }

    /// <summary>
    /// Registered with Health in Awake; it returns true for any object while the statue is not
    /// activated, so hits are ignored.
    /// </summary>
    private bool IsIgnored(GameObject @object)
    {
        return !_isActivated;
    }

    public void Activate(SkeletonKingBoss skeletonKing)
    {
        _isActivated = true;
        _toActivateWhenEnabled.SetActive(true);
        _outlinable.enabled = true;
        _coloredShieldResetter.enabled = true;

        _coloredShield.ActivateShield(true);
    }
}
