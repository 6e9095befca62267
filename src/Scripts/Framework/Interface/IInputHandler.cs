/// <summary>
/// 输入处理
/// </summary>
public interface IInputHandler
{
    /// <summary>
    /// Takes elapsed time. The mouse methods cover up, down and held for each button.
    /// </summary>
    void OnUpdate(float deltaTime);
    void OnMouseLeftUp();
    void OnMouseLeftDown();
    void OnMouseLeftKeepDown();
    void OnMouseRightUp();
    void OnMouseRightDown();
    void OnMouseRightKeepDown();
}
