/// <summary>
/// An IMonoHandler extension with a single parameterless OnDrawGizmos callback.
/// </summary>
public interface IDrawGizmos : IMonoHandler
{
    void OnDrawGizmos();
}
