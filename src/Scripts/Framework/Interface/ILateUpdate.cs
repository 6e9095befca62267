/// <summary>
/// An IMonoHandler that receives elapsed time through OnLateUpdate(deltaTime).
/// </summary>
public interface ILateUpdate : IMonoHandler
{
    void OnLateUpdate(float deltaTime);
}
