/// <summary>
/// Anything that can hand out a ColorInfoData; IHaveColorInfo builds on it.
/// </summary>
public interface IHaveColorInfoData
{
    ColorInfoData GetColorInfoData();
}
