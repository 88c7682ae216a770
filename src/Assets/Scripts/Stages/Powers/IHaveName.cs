/// <summary>
/// Exposes a name for the implementer as a read-only string.
/// </summary>
public interface IHaveName
{
    string Name { get; }
}
