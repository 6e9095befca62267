/*
 * Routes server traffic by module and command codes. SendMessage gives an outgoing C2SVo a fresh
 * Id, stores any caller arguments under that Id and hands the message to SocketManager. Replies
 * come in through ReceiveMessage from the socket's receive callback and are queued under a lock.
 * DelayReceiveHandler later drains the queue, calls the handler registered for each reply's codes
 * and passes it the arguments stored for the matching Id. Register must run before a reply with
 * those codes arrives.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Socket通讯管理器类
/// </summary>
public class ServerMgr : Singleton<ServerMgr>
{
    /// <summary>
    /// 消息处理器
    /// 模块控制器，指令控制器，消息处理方法
    /// </summary>
    private Dictionary<int, Dictionary<int, Action<S2CVo, object[]>>> m_MessageHandlers = new Dictionary<int, Dictionary<int, Action<S2CVo, object[]>>>();

    /// <summary>
    /// 服务器响应消息记录
    /// </summary>
    private List<S2CVo> m_ReceiveStore = new List<S2CVo>();

    /// <summary>
    /// 请求成功的客户端回调方法
    /// </summary>
    private Dictionary<long, object[]> m_ClienDatas = new Dictionary<long, object[]>();

    /// <summary>
    /// 注册消息处理事件
    /// </summary>
    /// <param name="module">模块号</param>
    /// <param name="cmd">指令号</param>
    /// <param name="fun">处理方法</param>
    public void Register(Enum module, Enum cmd, Action<S2CVo, object[]> fun)
    {
        if (!m_MessageHandlers.ContainsKey(module.GetHashCode()))
        {
            m_MessageHandlers[module.GetHashCode()] = new Dictionary<int, Action<S2CVo, object[]>>();
        }

        // Registering the same pair again replaces the earlier handler. For int-based enums the
        // key is the enum value itself, and replies are matched by their byte module code and
        // sbyte command code, so a command outside -128..127 will not be found.
        m_MessageHandlers[module.GetHashCode()][cmd.GetHashCode()] = fun;

        Singleton<LogMgr>.Instance.Log("注册消息处理器，", "模块号:" + module, " 指令号:" + cmd);
    }

    /// <summary>
    /// 发送请求给服务器端
    /// </summary>
    /// <param name="module">模块号</param>
    /// <param name="cmd">指令号</param>
    /// <param name="data">请求数据实体</param>
    /// <param name="clientData">回调方法参数</param>
    public void SendMessage(ModuleType module, Enum cmd, C2SVo data, params object[] clientData)
    {
        var vo = Singleton<PoolManager>.Instance.Impl<C2SVo>();
        vo.Id = Singleton<SystemManager>.Instance.GetId(ModuleType.System.ToString());
        vo.Uid = 123456;
        vo.UserName = "测试玩家";
        vo.ModuleCode = (byte)module.GetHashCode();
        vo.CmdCode = (sbyte)cmd.GetHashCode();
        vo.Data = data;

        if (clientData != null)
        {
            // With params, a call with no extra arguments passes an empty array rather than null,
            // so an entry is still stored. Add throws if that Id is already present.
            m_ClienDatas.Add(vo.Id, clientData);
        }
        Singleton<SocketManager>.Instance.SendMessage(vo);
    }

    /// <summary>
    /// 接收服务器消息
    /// </summary>
    /// <param name="vo">响应消息</param>
    public void ReceiveMessage(S2CVo vo)
    {
        // The lock is needed because this runs on the socket's receive thread while
        // DelayReceiveHandler drains the same list.
        lock (m_ReceiveStore)
        {
            m_ReceiveStore.Add(vo);
        }

        //这里延迟触发是因为再Unity的某些系统函数不能调用 会有警告或直接卡死
        Singleton<TimerHeap>.Instance.CallLater(1, DelayReceiveHandler);
    }

    /// <summary>
    /// 获取消息处理器
    /// </summary>
    /// <param name="module">模块号</param>
    /// <param name="cmd">指令号</param>
    /// <returns>处理方法</returns>
    private Action<S2CVo, object[]> GetHandler(int module, int cmd)
    {
        if (!m_MessageHandlers.ContainsKey(module))
        {
            Singleton<LogMgr>.Instance.LogError("找不到对应的消息处理器，【模块号：" + module + "】");
            return null;
        }
        var dic = m_MessageHandlers[module];

        if (!dic.ContainsKey(cmd))
        {
            Singleton<LogMgr>.Instance.LogError("找不到对应的消息处理器，【模块号：" + module + "】【指令号：" + cmd + "】");
            return null;
        }
        return dic[cmd];
    }

    /// <summary>
    /// Every ReceiveMessage schedules one call, but the first call drains everything queued, so
    /// later calls find the list empty and return early.
    /// </summary>
    private void DelayReceiveHandler()
    {
        List<S2CVo> store;
        lock (m_ReceiveStore)
        {
            if (m_ReceiveStore.Count <= 0)
            {
                return;
            }

            // Copying and clearing inside the lock lets handlers run outside it, so new replies
            // can be queued in the meantime.
            store = new List<S2CVo>(m_ReceiveStore);
            m_ReceiveStore.Clear();
        }

        var len = store.Count;
        for (var i = 0; i < len; i++)
        {
            var vo = store[i];
            var handler = GetHandler(vo.ModuleCode, vo.CmdCode);

            object[] param = null;
            // Stored arguments are handed over once and then removed, so a reply whose Id was sent
            // without arguments gets null.
            if (m_ClienDatas.ContainsKey(vo.Id))
            {
                param = m_ClienDatas[vo.Id];
                m_ClienDatas.Remove(vo.Id);
            }

            // An exception from one handler is logged, and the loop moves on to the next reply. A
            // null returned by GetHandler also ends up in this catch.
            try
            {
                handler(vo, param);
            }
            catch (Exception e)
            {
                Singleton<LogMgr>.Instance.LogError("业务处理发生错误，【模块号：" + vo.ModuleCode + "】【指令号：" + vo.CmdCode + "】");
                Singleton<LogMgr>.Instance.LogException(e);
            }
        }

    }
}
