/// <summary>
/// The positioning choices: none, right hand or left hand, numbered from zero.
/// </summary>
public enum ActiveWeaponPositioningType
{
    None,
    RightHand,
    LeftHand
}
