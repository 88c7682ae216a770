/// <summary>
/// An effect that ReusableParticlesSystems instantiates once and plays again.
/// </summary>
public interface IReusable
{
    void SetAsReusableInstance();
    void ResetForReuse();
}
