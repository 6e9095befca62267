/*
 * Lists immigrant candidates from RiskerModel in a scroll view of ImmigrantActorSubPanel items.
 * When there are no candidates, it shows a countdown subpanel instead. The list is rebuilt on
 * every ImmigrantsUpdate event, and each item's sort order is resynced when the panel's sort
 * changes. The refresh button opens a video alert. If the user confirms, the configured advert is
 * played, and a successful result asks RiskerModel for an immediate refresh. The close button or
 * background closes the panel, and the list and countdown are torn down only after the close
 * animation finishes.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 新移民面板
/// </summary>
public class ImmigrantPanel : Panel
{
    private GameObject m_RefreshBtn;
    private GameObject m_AdvertisingImage;
    private AdvancedText m_RefreshBtnText;
    private GameObject m_CloseBtn;
    private GameObject m_CloseBg;
    private ImmigrantCoolTimeSubPanel m_NextRefreshTimeSubPanel;
    private ScrollView<ImmigrantActorSubPanel> m_ScrollView;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_RefreshBtn = opLogicBase.GetGameObject("RefreshBtn");
        m_RefreshBtnText = opLogicBase.GetComponent<AdvancedText>("RefreshBtnText");
        m_AdvertisingImage = opLogicBase.GetGameObject("AdvertisingImage");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        ScrollRect scrollView = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject item = opLogicBase.GetGameObject("ActorItem");
        // The item template is deactivated and handed to the scroll view rather than shown itself.
        item.gameObject.SetActive(false);
        m_ScrollView = new ScrollView<ImmigrantActorSubPanel>();
        m_ScrollView.Init(scrollView, item, null);
        GameObject emptyPanel = opLogicBase.GetGameObject("EmptyDesc");
        m_NextRefreshTimeSubPanel = new ImmigrantCoolTimeSubPanel();
        // The countdown subpanel is bound to the EmptyDesc object and stays hidden until the list
        // is empty.
        m_NextRefreshTimeSubPanel.SetDisplayObject(emptyPanel);
        m_NextRefreshTimeSubPanel.Hide();
    }

    public override void Open(object[] args = null)
    {
        // Refresh runs before base.Open, so the list is populated when the panel opens.
        Refresh();
        base.Open(args);
    }

	private void Refresh()
    {
        // Every refresh clears the list and rebuilds it from the model.
        m_ScrollView.Clear();
        List<RiskerVo> list = Model<RiskerModel, RiskerModelEvent>.Instance.GetImmigrantList();
        if (list.Count > 0)
        {
            m_NextRefreshTimeSubPanel.Hide();
            m_ScrollView.GameObject.SetActive(true);
            for (int i = 0, n = list.Count; i < n; i++)
            {
                RiskerVo riskerVo = list[i];
                // Passes id, layer name and order in the order ImmigrantActorSubPanel.Open casts
                // them; LayerSort + 1 keeps actor skins above the panel.
                m_ScrollView.AddElm(riskerVo.Id, "UI", LayerSort + 1);
            }
        }
        else
        {
            m_NextRefreshTimeSubPanel.Show();
            m_ScrollView.GameObject.SetActive(false);
        }
    }

    protected override void SortUpdateHandler()
    {
        base.SortUpdateHandler();
        if (m_ScrollView.Count > 0)
        {
            // Each existing item receives the new order so its skin keeps sorting above the panel.
            for (int i = 0, n = m_ScrollView.Count; i < n; i++)
            {
                ImmigrantActorSubPanel panel = m_ScrollView.GetElm(i);
                panel.SetSortLayer("UI", LayerSort + 1);
            }
        }
    }

    private void ImmigrantUpdateHandler(IEventListener<RiskerModelEvent> target, object args = null)
    {
        Refresh();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        Model<RiskerModel, RiskerModelEvent>.Instance.AddEventListener(RiskerModelEvent.ImmigrantsUpdate, ImmigrantUpdateHandler);
        UIEventListener.Get(m_CloseBtn).onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBg).onClick = CloseClickHandler;
        UIEventListener.Get(m_RefreshBtn.gameObject).onClick = RefreshClickHandler;
    }
    protected override void RemoveEvent()
    {
        Model<RiskerModel, RiskerModelEvent>.Instance.RemoveEventListener(RiskerModelEvent.ImmigrantsUpdate, ImmigrantUpdateHandler);
        UIEventListener.Get(m_CloseBtn).onClick =null;
        UIEventListener.Get(m_CloseBg).onClick =null;
        UIEventListener.Get(m_RefreshBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }

    private void CloseClickHandler(PointerEventData eData)
    {
        Singleton<UIManager>.Instance.Close(GetType());
    }

    private void RefreshClickHandler(PointerEventData eData)
    {
        AlertPanel.Alert(AlertPanelType.Video, "观看影片可立即获得3个新的幸存者。").AddSureHandler(AlertSureHandler);
    }

    private void AlertSureHandler(params object[] args)
    {
        // The video id comes from the GameSetting entry with this key.
        var lo = GameSettingLO.Get("Advertising_RefreshResidentSID");
        Model<PushRewardModel, PushRewardModelEventType>.Instance.PlayVideo(AdvertisingCallback, lo.Content);
    }

    private void AdvertisingCallback(bool result, object args)
    {
        // Only a successful video playback triggers the immediate refresh.
        if (result)
        {
            Model<RiskerModel, RiskerModelEvent>.Instance.OnceRefreshImmigrant();
        }
    }

    public override void Close(bool isDestroy)
    {
        base.Close(isDestroy);
    }

    protected override void CloseAnimationDoneHandler()
    {
        // Hiding the countdown unregisters it from UpdateManager; the list is cleared only after
        // the close animation completes.
        m_NextRefreshTimeSubPanel.Hide();
        m_ScrollView.Clear();
        base.CloseAnimationDoneHandler();
    }
}
