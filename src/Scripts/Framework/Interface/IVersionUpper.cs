/// <summary>
/// 存档数据升级器
/// </summary>
public interface IVersionUpper : System.IComparable<IVersionUpper>
{
    /// <summary>
    /// 版本
    /// </summary>
    string Version { get; }

    /// <summary>
    /// 版本数值
    /// </summary>
    int VersionValue { get; }

    /// <summary>
    /// 执行数据升级
    /// </summary>
    void Parser();
}
