/*
 * Runs the pay store window: toggles select a product page, and that page's products are listed as
 * PayStoreItemSubPanel rows in a scroll view. Init runs once, guarded by boInit; it builds the
 * toggle group and scroll view, and InitPayStore groups the store's products by page. Open selects
 * the toggle for the requested page and shows the restore button only on App Store platforms.
 * Toggle selection and pay-info updates both go through RefreshPageType, which rebuilds the list.
 * IsPauseTime is true while the window is open.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;

/// <summary>
/// 充值商店界面
/// </summary>
public class PayStorePanel : Panel
{
    private GameObject m_CloseBg;
    private GameObject m_CloseBtnGo;
    private GameObject m_RestoreBtnGo;
    private ToggleGroups<PayStoreToggleItemSubPanel> m_Toggle;
    private ScrollView<PayStoreItemSubPanel> m_ScrollView;

    /// <summary>
    /// Products grouped by page, filled once by InitPayStore.
    /// </summary>
    private Dictionary<PayStorePageType, List<PayItemVo>> m_PayStore;
    private PayStorePageType m_PageType;
    /// <summary>
    /// Pages allowed to appear; the constructor seeds only Common, so products on any other page
    /// are skipped.
    /// </summary>
    private List<PayStorePageType> m_ValidPageTypes;
    public override bool IsPauseTime => true;

    public PayStorePanel()
    {
        m_PayStore = new Dictionary<PayStorePageType, List<PayItemVo>>();
        m_ValidPageTypes = new List<PayStorePageType>();
        m_ValidPageTypes.Add(PayStorePageType.Common);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="uiType"></param>
    public override void Init(Type uiType)
    {
        if (!boInit)
        {
            InitBase();
            m_CloseBtnGo = opLogicBase.GetGameObject("CloseBtn");
            m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
            m_RestoreBtnGo = opLogicBase.GetGameObject("RestoreBtn");
            // Hidden here; Open decides per platform whether to show it.
            m_RestoreBtnGo.SetActive(false);

            var toggle = opLogicBase.GetComponent<Transform>("ToggleBtns");
            var toggleGo = opLogicBase.GetGameObject("ToggleItem");
            toggleGo.SetActive(false);

            m_Toggle = new ToggleGroups<PayStoreToggleItemSubPanel>();
            m_Toggle.Init(toggle, toggleGo);
            // Selections from the toggle group reach ToggleSelectHandler, which rebuilds the
            // product list for that page.
            m_Toggle.AddSelectHandler(ToggleSelectHandler);

            var scrollView = opLogicBase.GetComponent<ScrollRect>("ScrollView");
            var itemGo = opLogicBase.GetGameObject("PayItem");
            itemGo.SetActive(false);

            m_ScrollView = new ScrollView<PayStoreItemSubPanel>();
            m_ScrollView.Init(scrollView, itemGo);
            
            InitPayStore();

            boInit = true;
        }
    }

    private void InitPayStore()
    {
        // Runs only while the map is empty, so once it holds products, later calls do nothing.
        if (m_PayStore.Count <= 0)
        {
            Dictionary<string, PayItemVo> store = Model<PayModel, BaseModelEvent>.Instance.GetStore();
            // A null store leaves both the page map and the toggles empty.
            if (store == null)
                return;

            foreach (var kv in store)
            {
                if (!m_ValidPageTypes.Contains(kv.Value.Lo.PageType))
                    continue;

                // The page's list is created on the first product found for that page.
                if (!m_PayStore.ContainsKey(kv.Value.Lo.PageType))
                {
                    m_PayStore.Add(kv.Value.Lo.PageType, new List<PayItemVo>());
                }

                m_PayStore[kv.Value.Lo.PageType].Add(kv.Value);
            }

            // One toggle per valid page, in m_ValidPageTypes order, so toggle indexes follow that
            // list.
            if (m_Toggle.Count <= 0)
            {
                for (int j = 0; j < m_ValidPageTypes.Count; j++)
                {
                    m_Toggle.AddElm(m_ValidPageTypes[j]);
                }
            }
        }
    }

    public override void Open(params object[] args)
    {
        // With null args, the previously requested page is kept.
        if (args != null)
        {
            m_PageType = (PayStorePageType)args[0];
        }

        // Falls back to index 0 when no toggle matches. Example: with only a Common toggle,
        // requesting Gem leaves index at 0, so Common is selected.
        int index = 0;
        if (m_Toggle.Count > 0)
        {
            for (int i = 0; i < m_Toggle.Count; i++)
            {
                var elm = m_Toggle.GetElm(i);
                if (elm != null && elm.PageType == m_PageType)
                {
                    index = i;
                    break;
                }
            }
        }
        m_Toggle.SetSelectElm(index);

        switch (Model<UserModel, UserModelEventType>.Instance.AppPlatformType)
        {
            // 只有iOS和mac才能恢复
            case AppPlatformType.AppStore:
            case AppPlatformType.MacAppStore:
                m_RestoreBtnGo.SetActive(true);
                break;
            default:
                m_RestoreBtnGo.SetActive(false);
                break;
        }


        base.Open(args);
    }
    
    private void ToggleSelectHandler(PayStoreToggleItemSubPanel item)
    {
        RefreshPageType(item.PageType);
    }

    private void RefreshPageType(PayStorePageType type)
    {
        m_PageType = type;
        // Cleared before refilling; a page with no products ends up as an empty list.
        m_ScrollView.Clear();

        if (m_PayStore.ContainsKey(type))
        {
            List<PayItemVo> datas = m_PayStore[type];

            for (int i = 0; i < datas.Count; i++)
            {
                m_ScrollView.AddElm(datas[i]);
            }
        }
    }

    #region 监听事件
    /// <summary>
    /// 监听事件
    /// </summary>
    protected override void AddEvent()
    {
        // PayInfoUpdate redraws the current page so newly bought non-consumables show as paid.
        Model<UserModel, UserModelEventType>.Instance.AddEventListener(UserModelEventType.PayInfoUpdate, PayInfoUpdateHandler);
        UIEventListener.Get(m_CloseBtnGo, "Close_Page").onClick = CloseHandler;
        UIEventListener.Get(m_CloseBg, "Close_Page").onClick = CloseHandler;
        UIEventListener.Get(m_RestoreBtnGo, "Click_MapDown").onClick = RestoreClickHandler;
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        Model<UserModel, UserModelEventType>.Instance.RemoveEventListener(UserModelEventType.PayInfoUpdate, PayInfoUpdateHandler);
        UIEventListener.Get(m_CloseBtnGo, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_CloseBg, "Click_MapDown").onClick = null;
        UIEventListener.Get(m_RestoreBtnGo, "Click_MapDown").onClick = null;
    }

    private void PayInfoUpdateHandler(IEventListener<UserModelEventType> target, object args)
    {
        RefreshPageType(m_PageType);
    }

    private void RestoreClickHandler(PointerEventData data)
    {
        Model<PayModel, BaseModelEvent>.Instance.RestorePurchases();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="data"></param>
    private void CloseHandler(PointerEventData data)
    {
        UIManager.Instance.Close(this.GetType());
    }

    public override void Close(bool isDestroy)
    {
        // The null check covers a Close that runs before Init has built the scroll view.
        if (m_ScrollView != null)
        {
            m_ScrollView.Clear();
        }

        base.Close(isDestroy);
    }
    #endregion
}
