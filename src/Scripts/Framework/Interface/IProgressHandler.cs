/// <summary>
/// Holds a single read-write float Progress that callers may set or read.
/// </summary>
public interface IProgressHandler
{
    float Progress { set; get; }
}
