/*
 * A fighter row in the battle view showing the actor's name and state. Open stores the RiskerVo.
 * AddEvent looks up the actor on the map by the Vo's id, subscribes to its state changes and fills
 * the texts at once. RemoveEvent looks the actor up again and unsubscribes. If no actor is found,
 * the texts are left unchanged.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗界面角色项
/// </summary>
public class BattleViewPanelActorItemSubPanel : SubPanel
{
    RiskerVo m_Vo;
    /// <summary>
    /// 名称文本
    /// </summary>
    Text m_NameText;
    /// <summary>
    /// 状态文本
    /// </summary>
    Text m_StateText;
    bool m_IsSelect;
    /// <summary>
    /// 选择事件通知
    /// </summary>
    System.Action<ActorSelectPanelItemSubPanel> m_SelectHandler;

    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetGameObject("NameText").GetComponent<Text>();
        m_StateText = opLogicBase.GetGameObject("StateText").GetComponent<Text>();
    }

    public override void Open(params object[] arg)
    {
        // Stored before base.Open; AddEvent and RemoveEvent both read m_Vo.Id.
        m_Vo = (RiskerVo)arg[0];
        base.Open(arg);
    }
    /// <summary>
    /// 更新显示
    /// </summary>
    private void UpdateStateTypeHandler(IEventListener<ActorProType> target = null, object args = null)
    {
        // The event target is taken as the actor itself. AddEvent also calls this directly with
        // the actor to fill the texts before any event arrives.
        IActor target1 = target as IActor;
        if (m_NameText != null)
        {
            m_NameText.text = target1.Name;
        }
        if (m_StateText != null)
        {
            m_StateText.text = ActorProUtils.GetStateDesc(target1.IdeaStateType);
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        IActor actor = Singleton<MapManager>.Instance.GetActor(m_Vo.Id);
        if (actor != null)
        {
            actor.AddEventListener(ActorProType.StateType, UpdateStateTypeHandler);
            UpdateStateTypeHandler(actor);
        }
    }

    protected override void RemoveEvent()
    {
        IActor actor = Singleton<MapManager>.Instance.GetActor(m_Vo.Id);
        if (actor != null)
        {
            actor.RemoveEventListener(ActorProType.StateType, UpdateStateTypeHandler);
        }
        base.RemoveEvent();
    }
}
