/// <summary>
/// Declares OnUpdate(deltaTime) like IUpdate, but as a distinct, separately implemented interface.
/// </summary>
public interface IForceUpdate : IMonoHandler
{
    void OnUpdate(float deltaTime);
}
