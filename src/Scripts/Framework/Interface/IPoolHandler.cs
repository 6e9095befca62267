/// <summary>
/// Impl and Recover are the pooling pair shared by parsers, skins and pop elements.
/// </summary>
public interface IPoolInstance
{
    /// <summary>
    /// 实现
    /// </summary>
    void Impl();

    /// <summary>
    /// 回收
    /// </summary>
    void Recover();
}
