/// <summary>
/// An IMonoHandler that receives elapsed time through OnUpdate(deltaTime).
/// </summary>
public interface IUpdate : IMonoHandler
{
    void OnUpdate(float deltaTime);
}
