/// <summary>
/// Has a ColorInfo component, so has its data too.
/// </summary>
public interface IHaveColorInfo : IHaveColorInfoData
{
    ColorInfo GetColorInfo();
}
