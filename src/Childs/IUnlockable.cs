/// <summary>
/// Reports whether the implementer is locked and lets it be unlocked.
/// </summary>
public interface IUnlockable
{
    bool IsLocked { get; }

    void Unlock();
}
