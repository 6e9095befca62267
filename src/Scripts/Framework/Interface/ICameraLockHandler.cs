/// <summary>
/// Exposes two read-only flags for whether camera movement and clicks are locked.
/// </summary>
public interface ICameraLockHandler
{
    bool IsLockCamera { get; }
    bool IsLockClick { get; }
}
