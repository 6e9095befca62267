/*
 * Shows one running battle, chosen by a parser index passed to Open, as a row per fighter, a
 * progress percentage and a scrolling list of the latest log lines. Progress, log and finish
 * events from the parser drive the view. AddEvent uses m_BattleParser without a null check, so
 * Open fetches the parser before calling base.Open. Finishing, the close button, the background
 * and the repatriate button all close the panel through UIManager. Closing drops the parser,
 * empties the log list and switches the music back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleViewePanel : Panel
{
    /// <summary>
    /// 双方角色的索引列表
    /// </summary>
    List<long> m_Actors;
    /// <summary>
    /// 角色原始列表项
    /// </summary>
    GameObject m_OriginalActorItem;
    /// <summary>
    /// 战斗角色信息容器
    /// </summary>
    Transform m_RiskerInfoTransform;
    /// <summary>
    /// 战斗进度文本
    /// </summary>
    Text m_ProgressText;
    /// <summary>
    /// 战斗信息
    /// </summary>
    List<string> m_LogCaches = new List<string>();
    /// <summary>
    /// 战斗信息滚动项
    /// </summary>
    ScrollView<BattleViewLogSubPanel> m_ScrollView;
    /// <summary>
    /// 角色信息面板对象列表
    /// </summary>
    List<BattleViewPanelActorItemSubPanel> m_ActorItems = new List<BattleViewPanelActorItemSubPanel>();

    Button m_RepatriateBtn;
    GameObject m_CloseBtn;
    GameObject m_CloseBg;
    IBattleParser m_BattleParser;
    const int LogLimit = 10;    //显示到界面上的消息记录数
    /// <summary>
    /// Compared with ScrollView.Height. Once the content is taller than this, LogUpdateHandler
    /// scrolls so the bottom band of this height stays in view.
    /// </summary>
    const float LogHeight = 180;    //消息记录显示区域

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_RiskerInfoTransform = opLogicBase.GetGameObject("RiskerrInfos").transform;
        m_OriginalActorItem = opLogicBase.GetGameObject("RiskerInfo");
        m_ProgressText = opLogicBase.GetGameObject("ProgressText").GetComponent<Text>();
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_RepatriateBtn = opLogicBase.GetGameObject("RepatriateBtn").GetComponent<Button>();
        // This is the template that GetItemSubPanel clones. It is hidden so the template itself
        // never appears as a row.
        m_OriginalActorItem.SetActive(false);

        ScrollRect scrollRect = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject itemObj = opLogicBase.GetGameObject("LogText");
        GameObject splitObj = opLogicBase.GetGameObject("LogSplitLine");
        // The log line and split line are templates handed to the scroll view, so they are hidden
        // and only their copies show.
        itemObj.SetActive(false);
        splitObj.SetActive(false);
        m_ScrollView = new ScrollView<BattleViewLogSubPanel>();
        m_ScrollView.Init(scrollRect, itemObj, splitObj, LogLimit);
    }

    public override void Open(object[] args = null)
    {
        Singleton<AudioManager>.Instance.PlayBgm("BattleBgm");

        // args[0] must hold the parser index as a boxed int.
        int battleParserIndex = (int) args[0];
        m_BattleParser = Singleton<BattleManager>.Instance.GetParser(battleParserIndex);
        base.Open(args);
        Refresh();
        // Refresh runs first. The cache and list are then reset, and LogUpdateHandler refills them
        // from the parser's current logs.
        m_LogCaches.Clear();
        m_ScrollView.Clear();
        LogUpdateHandler();
    }

    void Refresh()
    {
        // Hides every existing row first. Rows are reused by index rather than destroyed, so a
        // shorter fighter list leaves the extra rows hidden.
        ClearList();
        if (m_BattleParser != null)
        {
            // Focuses the stage on this battle; Hide clears the focus again.
            Singleton<BattleManager>.Instance.SetFocusToStage(m_BattleParser.Index);
            int count = m_BattleParser.Config.Fighters.Count;
            for (int i = 0; i < count; i++)
            {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(m_BattleParser.Config.Fighters[i]);
                // Row i shows fighter i. GetItemSubPanel grows the pool when there are more
                // fighters than rows.
                GetItemSubPanel(i).Open(vo);
            }
            ProgressUpdateHandler();
        }
    }

    void ProgressUpdateHandler(IEventListener<BattleEventType> target = null, object args = null)
    {
        if (m_BattleParser != null)
        {
            if (m_BattleParser != null && m_ProgressText != null)
            {
                // Progress is a 0..1 fraction and is floored, so 0.456 shows as 45.
                m_ProgressText.text =
                    string.Format("探索进度{0}%...", Mathf.FloorToInt(m_BattleParser.Progress*100));
            }
        }
    }

    public override void Hide()
    {
        Singleton<BattleManager>.Instance.ClearStageFocus();
        base.Hide();
    }

    void ClearList()
    {
        int count = m_ActorItems.Count;
        for (int i = 0; i < count; i++)
        {
            m_ActorItems[i].Hide();
        }
    }

    BattleViewPanelActorItemSubPanel GetItemSubPanel(int index)
    {
        // Clones the template until the pool has index+1 rows. For example, with 2 rows and index
        // 3, two clones are made. Each clone goes under the fighter container via AddSubPanel.
        while (index >= m_ActorItems.Count)
        {
            GameObject obj = GameObject.Instantiate(m_OriginalActorItem);
            BattleViewPanelActorItemSubPanel item = new BattleViewPanelActorItemSubPanel();
            item.SetDisplayObject(obj);
            AddSubPanel(m_RiskerInfoTransform, item);
            m_ActorItems.Add(item);
        }
        return m_ActorItems[index];
    }

    void LogUpdateHandler(IEventListener<BattleEventType> target = null, object args = null)
    {
        if (m_BattleParser != null)
        {
            List<string> currentLogs = m_BattleParser.Config.Logs;
            int count = currentLogs.Count;
            // Only the last LogLimit entries are looked at. With 25 logs, indices 15..24 are
            // checked and the older ones never reach the view.
            int startIndex = count > LogLimit ? count - LogLimit : 0;
            for (int i = startIndex; i < count; i++)
            {
                if (!m_LogCaches.Contains(currentLogs[i]))
                {
                    m_LogCaches.Add(currentLogs[i]);
                    m_ScrollView.AddElm(currentLogs[i]);
                }
            }
            if (m_ScrollView.Height > LogHeight)
            {
                // Example: a content height of 300 with LogHeight 180 rolls to offset 120, keeping
                // the newest lines visible.
                m_ScrollView.RollTo(0, m_ScrollView.Height - LogHeight);
            }
        }
    }

    void FinishHandler(IEventListener<BattleEventType> target = null, object args = null)
    {
        // A finished battle closes the panel the same way the close button does.
        CloseClickHandler();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_BattleParser.AddEventListener(BattleEventType.ProgressUpdate, ProgressUpdateHandler);
        m_BattleParser.AddEventListener(BattleEventType.LogUpdate, LogUpdateHandler);
        m_BattleParser.AddEventListener(BattleEventType.Finished, FinishHandler);

        UIEventListener.Get(m_CloseBtn).onClick = CloseClickHandler;
        UIEventListener.Get(m_RepatriateBtn.gameObject).onClick = RepatriateClickHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        // Unlike AddEvent, this guards against a null parser. The click handlers are cleared
        // either way.
        if (m_BattleParser != null)
        {
            m_BattleParser.RemoveEventListener(BattleEventType.ProgressUpdate, ProgressUpdateHandler);
            m_BattleParser.RemoveEventListener(BattleEventType.LogUpdate, LogUpdateHandler);
            m_BattleParser.RemoveEventListener(BattleEventType.Finished, FinishHandler);
        }

        UIEventListener.Get(m_CloseBtn).onClick = null;
        UIEventListener.Get(m_RepatriateBtn.gameObject).onClick = null;
        UIEventListener.Get(m_CloseBg).onClick = null;
        base.RemoveEvent();
    }

    void RepatriateClickHandler(PointerEventData eData)
    {
        if (m_BattleParser != null)
        {
            // Asks BattleManager to repatriate this battle's stage, then closes. With no parser it
            // only closes.
            Singleton<BattleManager>.Instance.Repatriate(m_BattleParser.Index);
        }
        CloseClickHandler();
    }

    void CloseClickHandler(PointerEventData eData = null)
    {
        Singleton<UIManager>.Instance.Close(typeof(BattleViewePanel));
    }

    public override void Close(bool isDestroy)
    {
        base.Close(isDestroy);
        // Set to null after base.Close, so any later handler sees no parser and skips its work.
        m_BattleParser = null;
        m_ScrollView.Clear();
        Singleton<AudioManager>.Instance.PlayBgm("GameBgm");
    }
}
