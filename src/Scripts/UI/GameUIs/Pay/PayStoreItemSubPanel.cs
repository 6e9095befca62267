/*
 * Shows one pay store product and starts its purchase when clicked. Open stores the PayItemVo and
 * calls Refresh, which fills the name and icon and decides m_IsValid. A non-consumable the user
 * already owns is grayed out and labelled as paid; everything else stays valid and shows its
 * price. Clicking a valid item opens a pay confirmation alert. Confirming calls
 * PayModel.BuyProduct, and a successful result shows a success pop-up.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.EventSystems;

/// <summary>
/// 充值项子面板
/// </summary>
public class PayStoreItemSubPanel : SubPanel
{
    public PayStoreItemSubPanel() { }

    private PayItemVo m_Vo;
    private ImageGrayFx m_ItemGrayFx;
    private Text m_NameText;
    private Text m_PriceText;
    private RawImage m_Icon;
    private RawImageGrayFx m_IconGrayFx;
    /// <summary>
    /// Whether the item can still be bought; gates both the gray effects and ClickHandler.
    /// </summary>
    private bool m_IsValid;

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        base.Init();
        m_ItemGrayFx = m_DisplayObject.GetComponent<ImageGrayFx>();
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_PriceText = opLogicBase.GetComponent<Text>("PriceText");
        m_Icon = opLogicBase.GetComponent<RawImage>("PayIcon");
        m_IconGrayFx = m_Icon.GetComponent<RawImageGrayFx>();
    }

    public override void Open(params object[] arg)
    {
        // arg[0] must be a PayItemVo, or the cast throws.
        m_Vo = (PayItemVo)arg[0];
        base.Open(arg);
        Refresh();
    }

    public override void Refresh()
    {
        m_NameText.text = m_Vo.Lo.Name;
        m_Icon.texture = Singleton<GameResMgr>.Instance.GetTexture(m_Vo.Lo.Texture, TextureSubFolderName.PayStore);

        // Starts true so subtypes not listed below stay purchasable.
        m_IsValid = true;
        switch (m_Vo.Lo.PaySubType)
        {
            case PaySubType.NonConsumable:
                // A stored pay record for this product id means the non-consumable was already
                // bought.
                if (Model<UserModel, UserModelEventType>.Instance.HasPayInfo(m_Vo.Id))
                {
                    m_IsValid = false;
                }
                else
                {
                    m_IsValid = true;
                }
                break;
            case PaySubType.Consumable:
                m_IsValid = true;
                break;
            case PaySubType.Subscription:
                m_IsValid = true;
                break;
            default:
                break;
        }
        
        // Gray effects are switched on only for items that can no longer be bought.
        m_ItemGrayFx.enabled = !m_IsValid;
        m_IconGrayFx.enabled = !m_IsValid;

        if (m_IsValid)
        {
            m_PriceText.text = m_Vo.PriceFlag;
            return;
        }
        m_PriceText.text = LaMgr.GetLa("PayStorePanel_State_Payed");
    }

    #region 监听事件
    /// <summary>
    /// 监听事件
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(DisplayObject, "Click_MapDown").onClick = ClickHandler;
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    protected override void RemoveEvent()
    {
        UIEventListener.Get(DisplayObject, "Click_MapDown").onClick = null;
        base.RemoveEvent();
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="data"></param>
    private void ClickHandler(PointerEventData data)
    {
        if (!m_IsValid)
            return;

        // A null or empty PriceFlag is shown as "Free" in the confirmation alert.
        string price = string.IsNullOrEmpty(m_Vo.PriceFlag) ? "Free" : m_Vo.PriceFlag;

        AlertPanel
            .AlertPay(m_Vo.Lo.Desc, price, TextAnchor.MiddleLeft)
            .AddSureHandler(SurePayHandler);
    }

    private void PayCompleteHandler(bool result)
    {
        // A failed purchase shows nothing.
        if (result)
        {
            Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("PayStore_Pop_Succeed"));
        }
    }

    private void SurePayHandler(params object[] args)
    {
        Model<PayModel, BaseModelEvent>.Instance.BuyProduct(m_Vo.Id, PayCompleteHandler);
    }
    #endregion
}
