/// <summary>
/// The positioning choices: none, back or hip, numbered from zero.
/// </summary>
public enum InactiveWeaponPositioningType
{
    None,
    Back,
    Hip
}
