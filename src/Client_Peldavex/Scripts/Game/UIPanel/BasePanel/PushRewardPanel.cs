/*
 * Lists active push rewards in two scroll views, one for the Once trigger type and one for Multi.
 * Open rebuilds both from PushRewardModel.GetValidParsers. While listening, the Update event adds
 * a reward whose parser has become valid and removes one that has become invalid, so the lists
 * follow the model without a full rebuild. Each item is a PushRewardItemSubPanel matched by its
 * reward id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 推送奖励面板
/// </summary>
public class PushRewardPanel : Panel
{
    private ScrollView<PushRewardItemSubPanel> m_OnceScrollView;
    private ScrollView<PushRewardItemSubPanel> m_MultiScrollView;

    public override void Init(Type uiType)
    {
        base.Init(uiType);

        //滚动容器
        var onceScrollView = opLogicBase.GetComponent<ScrollRect>("OnceScrollView");
        var onceItem = opLogicBase.GetGameObject("OncePush");
        m_OnceScrollView = new ScrollView<PushRewardItemSubPanel>();
        m_OnceScrollView.Init(onceScrollView, onceItem);

        //滚动容器
        var multiScrollView = opLogicBase.GetComponent<ScrollRect>("MultiScrollView");
        var multiItem = opLogicBase.GetGameObject("MultiPush");
        m_MultiScrollView = new ScrollView<PushRewardItemSubPanel>();
        m_MultiScrollView.Init(multiScrollView, multiItem);
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // Clearing before the refill keeps a reopen from duplicating entries.
        m_OnceScrollView.Clear();
        m_MultiScrollView.Clear();

        var onceParsers = PushRewardModel.Instance.GetValidParsers(PushRewardType.Once);
        if (onceParsers!=null)
        {
            for (int i = 0; i < onceParsers.Count; i++)
            {
                // Each entry goes straight to AddElm. PushRewardItemSubPanel.Open casts its first
                // argument to int, so each entry must be a boxed reward id.
                m_OnceScrollView.AddElm(onceParsers[i]);
            }
        }

        var multiParsers = PushRewardModel.Instance.GetValidParsers(PushRewardType.Multi);
        if (multiParsers != null)
        {
            for (int i = 0; i < multiParsers.Count; i++)
            {
                m_MultiScrollView.AddElm(multiParsers[i]);
            }
        }
    }
    private void EventUpdateHandler(IEventListener<PushRewardModelEventType> target, object args)
    {
        // The event argument is cast to IPushRewardParser. Its Lo.TriggerType picks the list, and
        // any other trigger type is ignored.
        var parser = (IPushRewardParser)args;
        switch (parser.Lo.TriggerType)
        {
            case PushRewardType.Once:
                UpdateScrollView(m_OnceScrollView, parser);
                break;
            case PushRewardType.Multi:
                UpdateScrollView(m_MultiScrollView, parser);
                break;
            default:
                break;
        }
    }

    private void UpdateScrollView(ScrollView<PushRewardItemSubPanel> scrollView, IPushRewardParser parser)
    {
        // A valid parser is added only when no item has the same id, so repeated updates don't add
        // duplicates. An invalid parser removes the first item with its id, and nothing happens
        // when no item matches.
        if (parser.IsValid)
        {
            //存在性检查
            bool isExist = false;
            for (int j = 0; j < scrollView.Count; j++)
            {
                if (scrollView.GetElm(j).PushRewardId == parser.Id)
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                scrollView.AddElm(parser.Id);
            }
        }
        else
        {
            //检索移除
            int index = -1;
            for (int i = 0; i < scrollView.Count; i++)
            {
                var item = scrollView.GetElm(i);
                if (item.PushRewardId == parser.Id)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                scrollView.RemoveAt(index);
            }
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        // RemoveEvent unregisters the same handler for the same event type, so the two calls must
        // stay matched.
        PushRewardModel.Instance.AddEventListener(PushRewardModelEventType.Update, EventUpdateHandler);
    }

    protected override void RemoveEvent()
    {
        PushRewardModel.Instance.RemoveEventListener(PushRewardModelEventType.Update, EventUpdateHandler);
        base.RemoveEvent();
    }
}
