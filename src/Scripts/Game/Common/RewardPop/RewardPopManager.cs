/*
 * Plays reward pops by choosing a pop class from the requested type and taking an instance from
 * PoolManager. Each pop is tracked until its Complete event returns it to the pool. Init must
 * create the shared Root before pops are parented under it, and Destroy recovers any pops still
 * playing and removes the Root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奖励弹出管理
/// 按奖励弹出类型找到 {类型}RewardPop 弹出类(没有时用RewardPop)，播放完后回收
/// </summary>
public class RewardPopManager : Singleton<RewardPopManager>
{
    private Transform m_Root;
    private List<IRewardPopElm> m_Playing = new List<IRewardPopElm>();

    /// <summary>
    /// 弹出物体的父节点
    /// </summary>
    public Transform Root
    {
        get { return m_Root; }
    }

    public void Init()
    {
        if (m_Root == null)
        {
            m_Root = new GameObject("RewardPops").transform;
        }
    }

    public void PlayPop(RewardPopArgs args, Vector3 position)
    {
        // Looks up, by name, a class called the type value plus "RewardPop", and falls back to the
        // generic RewardPop when none is found.
        Type type = Type.GetType(args.Type + "RewardPop") ?? typeof(RewardPop);
        var elm = (IRewardPopElm)Singleton<PoolManager>.Instance.Impl(type);
        // Only the generic pop needs the type copied in, because it uses the type as its prefix.
        if (elm is RewardPop)
        {
            ((RewardPop)elm).Type = args.Type;
        }
        elm.AddEventListener(RewardPopEventType.Complete, PlayCompleteHandler);
        m_Playing.Add(elm);
        elm.Play(args.Id, position, args.Value, args.IsCrit);
        // The args object goes back to the pool once its values have been passed to Play.
        Singleton<PoolManager>.Instance.Recover(args);
    }

    private void PlayCompleteHandler(IEventListener<RewardPopEventType> target, object args)
    {
        var elm = (IRewardPopElm)args;
        m_Playing.Remove(elm);
        // Recovering the element clears its listeners, so this handler is detached as part of
        // recovery.
        Singleton<PoolManager>.Instance.Recover(elm);
    }

    public void Destroy()
    {
        for (int i = 0; i < m_Playing.Count; i++)
        {
            Singleton<PoolManager>.Instance.Recover(m_Playing[i]);
        }
        m_Playing.Clear();
        if (m_Root != null)
        {
            UnityEngine.Object.Destroy(m_Root.gameObject);
            m_Root = null;
        }
    }
}
