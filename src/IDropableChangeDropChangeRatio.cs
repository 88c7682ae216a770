/// <summary>
/// Exposes one float ratio, read through GetChangeDropChangeRatio, from any implementing type.
/// </summary>
public interface IDropableChangeDropChangeRatio
{
    float GetChangeDropChangeRatio();
}
