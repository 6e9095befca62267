/*
 * Builds a debug panel whose scroll list holds one button per cheat action, each wired to a
 * private method that changes game models directly. Init looks up the close targets and the scroll
 * view, Open rebuilds the list through Refresh, and Close empties it again. The background area
 * and the close button both route clicks to CloseClickHandler, which asks UIManager to close this
 * panel type.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// debug界面
/// </summary>
public class DebugPanel : Panel
{
    private GameObject m_CloseBg;
    private GameObject m_CloseBtn;
    private ScrollView<DebugItemSubPanel> m_ScrollView;

    public override void Init(Type uiType)
    {
        base.Init(uiType);

        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn= opLogicBase.GetGameObject("CloseBtn");
        var container= opLogicBase.GetComponent<ScrollRect>("ScrollView");
        var elm= opLogicBase.GetGameObject("ElmBtn");

        // Created once here, so Init must run before Open or Close, which both use it.
        m_ScrollView = new ScrollView<DebugItemSubPanel>();
        m_ScrollView.Init(container, elm);
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);

        this.Refresh();
    }

    private void Refresh()
    {
        // Clearing first keeps a reopened panel from listing the six buttons twice.
        m_ScrollView.Clear();

        m_ScrollView.AddElm("加金币加科技", (Action)AddGoldAndResearch);
        m_ScrollView.AddElm("解锁地块", (Action)UnLockRandomPart);
        m_ScrollView.AddElm("创建野怪", (Action)CreateWild);
        m_ScrollView.AddElm("复制存档", (Action)CopyUserFile);
        m_ScrollView.AddElm("游戏加速", (Action)FixGameSpeed);
        m_ScrollView.AddElm("角色升级", (Action)ResidentLevelUp);
    }

    private void AddGoldAndResearch()
    {
        WalletModel.Instance.Gold += 10000;
        WalletModel.Instance.Research += 100;
    }

    private void UnLockRandomPart()
    {
        // ToList gives a separate list, so removing unlocked parts leaves the map's own collection
        // untouched. The loop runs backwards so RemoveAt never skips the entry that shifts into
        // the freed index.
        var list = MapModel.Instance.MapVo.MapParts.ToList();
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].Type!= MapPartType.Locked)
            {
                list.RemoveAt(i);
            }
        }
        // With no locked parts nothing changes. Otherwise the shuffle makes the first entry a
        // random locked part.
        if (list.Count>0)
        {
            RandomUtils.RandomSort(list);
            var vo = list[0];
            vo.Type = MapPartType.Enabled;
            MapManager.Instance.RefreshPart(vo, true);
            MapModel.Instance.DispatchEvent(MapModelEventType.MapPartChange);
        }
    }

    private void CreateWild()
    {
        var vo= WildEnemyModel.Instance.GetNewEnemyGroupVo();
        WildEnemyModel.Instance.UpdateEnemyGroups(vo);
    }

    private void CopyUserFile()
    {
        // Saving the cache first lets the copied bytes reflect current state.
        ModelManager.Instance.SaveModelCacheData();
        var content=UserCacheMananger.Instance.GetFileBytes();
        // The TextEditor copy puts the save content on the system clipboard.
        var te = new TextEditor { text= content };
        te.OnFocus();
        te.Copy();
        PopMgr.Instance.Show("存档已复制到剪贴板.");
    }

    private void FixGameSpeed()
    {
        // From exactly 1 the scale becomes 3. At 3 the else branch leaves the scale at 3 and only
        // resumes TimerHeap.
        if (Time.timeScale.Equals(1f))
        {
            Time.timeScale = 3f;
        }
        else
        {
            TimerHeap.Instance.Resume();
        }
    }

    private void ResidentLevelUp()
    {
        var res=RiskerModel.Instance.GetRsidentList();
        if (res!=null&&res.Count>0)
        {
            for (int i = 0; i < res.Count; i++)
            {
                var actor= MapManager.Instance.GetActor<ResidentActor>(res[i]);
                // Residents without an actor are skipped, and the message shows even when none
                // were levelled.
                if (actor!=null)
                {
                    actor.Level++;
                }
            }
        }
        PopMgr.Instance.Show("所有角色等级+1");
    }

    public override void Close(bool isDestroy)
    {
        base.Close(isDestroy);
        m_ScrollView.Clear();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(m_CloseBg).onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseClickHandler;
    }

    protected override void RemoveEvent()
    {
        // These handlers are cleared before the base call, the reverse of the order used in
        // AddEvent.
        UIEventListener.Get(m_CloseBg).onClick = null;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }

    private void CloseClickHandler(PointerEventData pData)
    {
        UIManager.Instance.Close(this.GetType());
    }
}
