/*
 * Frames messages on a TCP socket as a 4-byte length header followed by a body that StreamManager
 * builds or parses. Sends made while disconnected are cached and flushed by the connect callback.
 * Receiving is a chain of async reads whose state carries the body length still owed. Each
 * complete body becomes an S2CVo that is passed to ServerMgr. In short-connection mode the socket
 * is closed after the first delivered reply, and the next SendMessage reconnects.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
/// <summary>
/// Socket通讯管理器类
/// 主要负责数据发送接收
/// 创建放Socket，连接服务器以及收发数据与心跳包处理
/// </summary>
public class SocketManager : Singleton<SocketManager>
{
    /// <summary>
    /// 客户端Socket对象
    /// </summary>
    private Socket m_Socket;
    /// <summary>
    /// 接收缓冲区大小，不能太大也不能太小
    /// </summary>
    private const int BuffSize = 256;
    /// <summary>
    /// 头部长度 不允许修改
    /// </summary>
    private const int HeadLen = 4;

    /// <summary>
    /// 接收缓冲区
    /// </summary>
    private byte[] m_Buffer;
    /// <summary>
    /// 流数据
    /// </summary>
    private List<byte> m_FullBuffer;
    /// <summary>
    /// 未连接时发送消息缓存
    /// </summary>
    private List<C2SVo> m_CacheSendStore;
    /// <summary>
    /// 服务器地址
    /// </summary>
    private IPEndPoint m_NetAddress;
    /// <summary>
    /// 是否是短链接
    /// 长链接适用于及时通讯，比如聊天，格斗，RPG等需要实时响应的动作网络游戏
    /// 短链接流程：连接->发消息->收消息->断开
    /// </summary>
    private bool m_IsShortConnect;
    /// <summary>
    /// 是否正在连接中
    /// </summary>
    private bool m_IsConnecting;
    /// <summary>
    /// 已接收的头部字节数
    /// </summary>
    private int m_HeadOffset;

    public SocketManager()
    {
        m_Buffer = new byte[BuffSize];
        m_FullBuffer = new List<byte>();
        m_CacheSendStore = new List<C2SVo>();
    }
    /// <summary>
    /// 初始化配置网络信息
    /// </summary>
    /// <param name="ip">网络Ip地址</param>
    /// <param name="prot">端口</param>
    /// <param name="isShortConnect">是否是短链接</param>
    public void Init(string ip, int prot, bool isShortConnect = false)
    {
        // IPAddress.Parse throws on text that is not an IP address. Init must run before Connect,
        // which uses this endpoint.
        m_NetAddress = new IPEndPoint(IPAddress.Parse(ip), prot);

        m_IsShortConnect = isShortConnect;
    }
    /// <summary>
    /// 连接服务器
    /// </summary>
    /// <param name="connectHandler">连接完成后的回调方法</param>
    public void Connect(Action connectHandler = null)
    {
        // The m_IsConnecting flag turns calls made during a pending connect into no-ops, so only
        // the first caller's callback runs. Messages sent in the meantime still go into the cache
        // that callback flushes.
        if (!m_IsConnecting && (m_Socket == null || !m_Socket.Connected))
        {
            m_IsConnecting = true;
            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            m_Socket.BeginConnect(m_NetAddress, new AsyncCallback(ConnectSuccessHandler), connectHandler);
        }
    }
    /// <summary>
    /// 连接服务器成功回调
    /// </summary>
    /// <param name="async">AsyncCallback</param>
    private void ConnectSuccessHandler(IAsyncResult async)
    {
        m_IsConnecting = false;
        Singleton<LogMgr>.Instance.Log("链接成功,", "ip:" + m_Socket.RemoteEndPoint, "prot:" + m_NetAddress.Port);

        try
        {
            // When the connect failed, the method returns here without calling connectHandler, so
            // cached messages stay queued until another send triggers Connect.
            if (!m_Socket.Connected)
            {
                Singleton<LogMgr>.Instance.LogError("无法链接服务器，请检查设置！");
                return;
            }

            m_Socket.EndConnect(async);

            // Header progress and partial body data from an earlier connection are reset before
            // the first header read.
            m_HeadOffset = 0;
            m_FullBuffer.Clear();

            m_Socket.BeginReceive(m_Buffer, 0, HeadLen, SocketFlags.None, ReceiveCallback, 0); 
        }
        catch (Exception)
        {
            Singleton<LogMgr>.Instance.LogError("链接已断开！！");
        }

        // Reached after a successful connect and after an exception in the block above, but not
        // after the not-connected return.
        var connectHandler = (Action)async.AsyncState;
        if (connectHandler != null)
        {
            connectHandler();
        }
    }
    /// <summary>
    /// 接收消息回调
    /// </summary>
    /// <param name="async">AsyncCallback</param>
    private void ReceiveCallback(IAsyncResult async)
    {
        try
        {
            var receiveLen = (int)async.AsyncState;//0 头部 >0 消息体
            // A read of zero bytes means the peer closed the connection. Returning without a new
            // BeginReceive ends the receive chain.
            var readLen = m_Socket.EndReceive(async);
            if (readLen <= 0)
            {
                Singleton<LogMgr>.Instance.LogError("链接已断开！！");
                return;
            }

            var len = 0;
            if (receiveLen == 0)
            {
                // A header can arrive in pieces. For example, after 1 byte the next read starts at
                // offset 1 and asks for 3 more, until all 4 bytes are in.
                m_HeadOffset += readLen;
                if (m_HeadOffset < HeadLen)
                {
                    m_Socket.BeginReceive(m_Buffer, m_HeadOffset, HeadLen - m_HeadOffset, SocketFlags.None, ReceiveCallback, 0);
                    return;
                }
                m_HeadOffset = 0;
                receiveLen = ByteUtils.GetInt32(m_Buffer, 0);
                // A zero length is treated as a connection error and stops receiving.
                if (receiveLen == 0)
                {
                    Singleton<LogMgr>.Instance.LogError("无法链接服务器，请检查设置！");
                    return;
                }
                else
                {
                    // Body reads are capped at the buffer size, while the full length travels as
                    // AsyncState. Example: for a 600-byte body the first read asks for 256, and
                    // 600 is passed on.
                    len = receiveLen > BuffSize ? BuffSize : receiveLen;
                }
                m_Socket.BeginReceive(m_Buffer, 0, len, SocketFlags.None, ReceiveCallback, receiveLen);
            }
            else
            {
                // Only the bytes actually read are appended, because a read can return fewer than
                // requested. Continuing the 600 example: a full 256 read leaves 344, another
                // leaves 88, and a read of 88 completes the body.
                var tempBuffer = new byte[readLen];
                Array.Copy(m_Buffer, 0, tempBuffer, 0, readLen);
                m_FullBuffer.AddRange(tempBuffer);
                receiveLen -= readLen;
                if (receiveLen > 0)
                {
                    len = receiveLen > BuffSize ? BuffSize : receiveLen;
                }
                else
                {
                    var buffer = m_FullBuffer.ToArray();
                    m_FullBuffer.Clear();

                    // Resetting len and receiveLen makes the final BeginReceive start reading the
                    // next header.
                    len = HeadLen;
                    receiveLen = 0;

                    S2CVo vo = null;
                    try
                    {
                        vo = Singleton<StreamManager>.Instance.GetVo(buffer, -1) as S2CVo;
                    }
                    catch (Exception)
                    {
                        Singleton<LogMgr>.Instance.LogError("数据转换错误，【数据长度：" + buffer.Length + "】");
                        // A body that cannot be parsed is dropped, and reading resumes at the next
                        // header.
                        m_Socket.BeginReceive(m_Buffer, 0, len, SocketFlags.None, ReceiveCallback, receiveLen);
                        return;
                    }
                    

                    // Replies with a Code of -100 or lower stop here, but receiving continues.
                    if (vo.Code <= -100)
                    {
                        Singleton<LogMgr>.Instance.LogError("收到消息【通讯层处理错误：" + vo.Code + "】");
                    }
                    else
                    {
                        Singleton<ServerMgr>.Instance.ReceiveMessage(vo);

                        Singleton<LogMgr>.Instance.Log("收到消息【模块号：" + vo.ModuleCode + "】【指令号：" + vo.CmdCode + "】【数据长度：" + buffer.Length + "】");

                        // In short-connection mode the socket is closed after the first delivered
                        // reply, and the receive chain is not restarted.
                        if (m_IsShortConnect && m_Socket.Connected)
                        {
                            m_Socket.Shutdown(SocketShutdown.Both);
                            m_Socket.Disconnect(false);
                            m_Socket.Close();
                            return;//收到回传数据后进行关闭
                        }
                    }
                }

                m_Socket.BeginReceive(m_Buffer, 0, len, SocketFlags.None, ReceiveCallback, receiveLen);
            }
        }
        catch (Exception)
        {
            // Any other failure ends the receive chain. Only short connections are closed here.
            Singleton<LogMgr>.Instance.LogError("消息处理发生错误");

            if (m_IsShortConnect && m_Socket.Connected)
            {
                m_Socket.Shutdown(SocketShutdown.Both);
                m_Socket.Disconnect(false);
                m_Socket.Close();
            }
        }
    }
    /// <summary>
    /// 发送消息给服务器
    /// </summary>
    /// <param name="vo">消息实体</param>
    public void SendMessage(C2SVo vo)
    {
        // Messages sent while disconnected are kept in order and flushed by PushCacheStore once
        // the connect callback runs.
        if (m_Socket == null || !m_Socket.Connected)
        {
            m_CacheSendStore.Add(vo);//缓存起来等连接后发送
            Connect(PushCacheStore);
        }
        else
        {
            SendMsgToServer(vo);
        }
    }

    /// <summary>
    /// 缓存消息发送
    /// </summary>
    private void PushCacheStore()
    {
        // Runs from the connect callback, sends every cached message in order, then empties the
        // cache.
        var count = m_CacheSendStore.Count;
        for (var i = 0; i < count; i++)
        {
            SendMsgToServer(m_CacheSendStore[i]);
        }

        m_CacheSendStore.Clear();
    }

    /// <summary>
    /// 发送给服务器
    /// </summary>
    /// <param name="vo">消息实体</param>
    private void SendMsgToServer(C2SVo vo)
    {
        try
        {
            //根据实体得到发送的byte流数据
            var bytes = Singleton<StreamManager>.Instance.GetBytes(vo);

            if (bytes == null)
            {
                // 未得到序列化
                // 关闭短链接的链接管道
                if (m_IsShortConnect && m_Socket.Connected)
                {
                    m_Socket.Shutdown(SocketShutdown.Both);
                    m_Socket.Disconnect(false);
                    m_Socket.Close();
                }
                return;
            }

            //前端4个字节用来表示整个信息的总长度
            var len = bytes.Length;
            // Example: a 10-byte body becomes a 14-byte frame whose first 4 bytes hold 10. The
            // header does not count itself.
            var buffer = new byte[len + HeadLen];
            ByteUtils.WriteInt32(buffer, 0, len);
            bytes.CopyTo(buffer, HeadLen);

            Singleton<LogMgr>.Instance.Log("发送消息【模块：" + vo.ModuleCode + "】【指令：" + vo.CmdCode + "】【数据长度：" + len + "】");
            m_Socket.Send(buffer);//发送数据到服务端
        }
        catch (Exception)
        {
            Singleton<LogMgr>.Instance.LogError("无法发送消息，链接已断开！！");
        }
    }
}
