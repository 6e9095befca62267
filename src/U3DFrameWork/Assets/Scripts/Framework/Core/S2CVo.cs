/// <summary>
/// 服务器返回统一消息出口
/// </summary>
public class S2CVo : IPoolInstance
{
    /// <summary>
    /// 协议Id
    /// </summary>
    public long Id;
    /// <summary>
    /// 模块代码
    /// </summary>
    public byte ModuleCode;
    /// <summary>
    /// 指令代码
    /// </summary>
    public sbyte CmdCode;
    /// <summary>
    /// 响应状态码
    /// </summary>
    public sbyte Code;
    /// <summary>
    /// 数据体
    /// </summary>
    public object Data;

    public void Impl()
    {

    }

    /// <summary>
    /// Resets all fields, the status Code included, so a reused pooled instance starts from zero
    /// and null.
    /// </summary>
    public void Recover()
    {
        Id = 0;
        ModuleCode = 0;
        CmdCode = 0;
        Code = 0;
        Data = null;
    }
}
