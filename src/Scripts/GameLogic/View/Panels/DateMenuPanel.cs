/*
 * Shows the in-game date and a scrolling list of the player's active buffs. Open writes the date
 * and rebuilds the list from the buff model's valid buffs. After that, hour updates from the user
 * model rewrite the date, and buff Add and Remove events insert or delete single entries matched
 * by buff id. The list is also emptied when the close animation completes.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class DateMenuPanel : Panel
{
    Text m_DateText;
    /// <summary>
    /// Buff的滚动区
    /// </summary>
    ScrollView<PlayerBuffISubPanel> m_BuffScrollView;
    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_DateText = opLogicBase.GetComponent<Text>("DateText");
        var buffsScrollRect = opLogicBase.GetComponent<ScrollRect>("BuffScrollView");
        var buffItemObj = opLogicBase.GetGameObject("BuffItem");
        m_BuffScrollView = new ScrollView<PlayerBuffISubPanel>();
        m_BuffScrollView.Init(buffsScrollRect, buffItemObj);
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        DateUpdateHandler();

        // Cleared before refilling so that reopening never stacks old entries. A null buff list
        // leaves the view empty.
        m_BuffScrollView.Clear();
        var list = Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetValidBuffs();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                m_BuffScrollView.AddElm(list[i]);
            }
        }
    }

    private void DateUpdateHandler(IEventListener<UserModelEventType> target = null, object args = null)
    {
        m_DateText.text = Model<UserModel, UserModelEventType>.Instance.GetDate();
    }

    private void BuffTimeUpdateHandler(IEventListener<PlayerBuffModelEventType> target = null, object args = null)
    {
    }

    private void BuffAddHandler(IEventListener<PlayerBuffModelEventType> target = null, object args = null)
    {
        // args carries the buff id as a boxed int. The linear search skips a buff that is already
        // listed, so a repeated Add for the same id adds nothing.
        int id = (int)args;
        bool find = false;
        for (int i = 0; i < m_BuffScrollView.Count; i++)
        {
            if (m_BuffScrollView.GetElm(i).Vo.Id == id)
            {
                find = true;
                break;
            }
        }
        if (!find)
        {
            PlayerBuffVo vo = Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.GetBuffVo(id);
            m_BuffScrollView.AddElm(vo);
        }
    }

    private void BuffRemoveHandler(IEventListener<PlayerBuffModelEventType> target = null, object args = null)
    {
        int id = (int) args;
        // Removes only the first entry with this id. An id that is not listed leaves the index at
        // -1 and the list unchanged.
        int fintToDelIndex = -1;
        for (int i = 0; i < m_BuffScrollView.Count; i++)
        {
            if (m_BuffScrollView.GetElm(i).Vo.Id == id)
            {
                fintToDelIndex = i;
                break;
            }
        }
        if (fintToDelIndex >= 0)
        {
            m_BuffScrollView.RemoveAt(fintToDelIndex);
        }
    }

    protected override void AddEvent()
    {
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.DateHourUpdate, DateUpdateHandler);
        Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.AddEventListener(PlayerBuffModelEventType.Add, BuffAddHandler);
        Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.AddEventListener(PlayerBuffModelEventType.Remove, BuffRemoveHandler);
    }

    protected override void RemoveEvent()
    {
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.DateHourUpdate, DateUpdateHandler);
        Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.RemoveEventListener(PlayerBuffModelEventType.Add, BuffAddHandler);
        Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.RemoveEventListener(PlayerBuffModelEventType.Remove, BuffRemoveHandler);
        base.RemoveEvent();
    }

    protected override void CloseAnimationDoneHandler()
    {
        // Entries are cleared here once the close animation is done, and again on the next Open.
        m_BuffScrollView.Clear();
        base.CloseAnimationDoneHandler();
    }
}
