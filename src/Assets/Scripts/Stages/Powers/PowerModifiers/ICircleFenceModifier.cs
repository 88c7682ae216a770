/// <summary>
/// Is initialized with the CircleFence it is given as its parent.
/// </summary>
public interface ICircleFenceModifier
{
    void Initialize(CircleFence parent);
}
