/// <summary>
/// Declares OnLateUpdate(deltaTime) like ILateUpdate, but as a distinct, separately implemented
/// interface.
/// </summary>
public interface IForceLateUpdate : IMonoHandler
{
    void OnLateUpdate(float deltaTime);
}
