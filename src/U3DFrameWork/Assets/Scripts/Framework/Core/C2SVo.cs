/// <summary>
/// 客户端统一发送消息出口
/// </summary>
public class C2SVo : IPoolInstance
{
    /// <summary>
    /// 协议Id
    /// </summary>
    public long Id;
    /// <summary>
    /// 当前登陆账号Uid
    /// </summary>
    public long Uid;
    /// <summary>
    /// 当前登陆账号昵称
    /// </summary>
    public string UserName;
    /// <summary>
    /// 模块代码
    /// </summary>
    public byte ModuleCode;
    /// <summary>
    /// 指令代码
    /// </summary>
    public sbyte CmdCode;
    /// <summary>
    /// 数据体
    /// </summary>
    public object Data;

    public void Impl()
    {

    }

    /// <summary>
    /// Clears every field so a pooled instance carries no protocol Id, user or payload into its
    /// next use.
    /// </summary>
    public void Recover()
    {
        Id = 0;
        Uid = 0;
        UserName = null;
        ModuleCode = 0;
        CmdCode = 0;
        Data = null;
    }
}
