/// <summary>
/// Exposes a single read-write IsSelect flag for a selectable element.
/// </summary>
public interface IToggleElm
{
    bool IsSelect { get; set; }
}
