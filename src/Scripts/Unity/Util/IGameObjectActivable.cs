/// <summary>
/// A component that GameObjectsActiver tells when it enables it while its game object is inactive.
/// </summary>
public interface IGameObjectActivable
{
    void OnActivateByGameObjectsActiverWithGameObjectParentInactive();
}
