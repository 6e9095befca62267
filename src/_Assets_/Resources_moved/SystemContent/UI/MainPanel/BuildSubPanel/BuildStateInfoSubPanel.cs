/*
 * Shows the name and cost of the building being placed, the road being laid or the dismantle
 * action, with the buttons that fit that mode. The BuildProxy passed to Open decides everything.
 * Refresh picks the text, the cost colour and the visible buttons from its Lo type, and each click
 * handler routes to the road, preview or dismantle manager by the same type. Refresh reruns on
 * Show and on every gold change, so the affordability colour follows the wallet.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildStateInfoSubPanel : SubPanel
{
    private Text m_NameText;
    private Text m_GoldText;
    private BuildProxy m_Proxy;
    private GameButton m_SureBtn;
    private GameButton m_CancelBtn;
    private GameButton m_RotateBtn;
    private GameButton m_DismantleBtn;

    protected override void Init()
    {
        base.Init();
        this.m_NameText = this.opLogicBase.GetComponent<Text>("StateNameText");
        this.m_GoldText = this.opLogicBase.GetComponent<Text>("StateGoldText");
        this.m_SureBtn = this.opLogicBase.GetComponent<GameButton>("SureBtn");
        this.m_CancelBtn = this.opLogicBase.GetComponent<GameButton>("CancelBtn");
        this.m_RotateBtn = this.opLogicBase.GetComponent<GameButton>("RotateBtn");
        this.m_DismantleBtn = this.opLogicBase.GetComponent<GameButton>("DismantleBtn");


    }

    public override void Open(params object[] arg)
    {
        // The proxy is stored before base.Open so any Refresh reached while opening reads the new
        // building. arg must hold a BuildProxy at index 0, or the index or the cast throws.
        m_Proxy = (BuildProxy)arg[0];
        base.Open(arg);
    }

    public override void Show()
    {
        base.Show();
        this.Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (m_Proxy != null)
        {
            this.m_NameText.text = m_Proxy.Lo.Name;
            this.m_GoldText.text = StringUtils.GetMathValue(m_Proxy.Lo.BuildCost, ",");
            // Only a cost strictly above current gold is red. A cost of 500 with 500 gold shows
            // the normal yellow (1, 0.86, 0).
            if (m_Proxy.Lo.BuildCost > Model<WalletModel, WalletModelEvent>.Instance.Gold)
            {
                this.m_GoldText.color = Color.red;
            }
            else
            {
                this.m_GoldText.color = new Color(1, 0.86f, 0);
            }
            // Roads show confirm and cancel, dismantling shows cancel and dismantle, and every
            // other type shows confirm, cancel and rotate.
            if (m_Proxy.Lo.Type == BuildType.Road)
            {
                this.m_SureBtn.gameObject.SetActive(true);
                this.m_CancelBtn.gameObject.SetActive(true);
                this.m_RotateBtn.gameObject.SetActive(false);
                this.m_DismantleBtn.gameObject.SetActive(false);
            }
            else if (m_Proxy.Lo.Type == BuildType.Dismantle)
            {
                this.m_SureBtn.gameObject.SetActive(false);
                this.m_CancelBtn.gameObject.SetActive(true);
                this.m_RotateBtn.gameObject.SetActive(false);
                this.m_DismantleBtn.gameObject.SetActive(true);
            }
            else
            {
                this.m_SureBtn.gameObject.SetActive(true);
                this.m_CancelBtn.gameObject.SetActive(true);
                this.m_RotateBtn.gameObject.SetActive(true);
                this.m_DismantleBtn.gameObject.SetActive(false);
            }
        }
    }

    private void GoldUpdateHandler(IEventListener<WalletModelEvent> target, object args = null)
    {
        Refresh();
    }

    protected override void AddEvent()
    {

        // Listening to gold updates keeps the cost colour current while the box stays open.
        Model<WalletModel, WalletModelEvent>.Instance.AddEventListener(WalletModelEvent.GoldUpdate, this.GoldUpdateHandler);
        UIEventListener.Get(this.m_SureBtn.gameObject).onClick = SureClickHandler;
        UIEventListener.Get(this.m_CancelBtn.gameObject).onClick = CancelClickHandler;
        UIEventListener.Get(this.m_RotateBtn.gameObject).onClick = RotateClickHandler;
        UIEventListener.Get(this.m_DismantleBtn.gameObject).onClick = DismantleClickHandler;
    }
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        Model<WalletModel, WalletModelEvent>.Instance.RemoveEventListener(WalletModelEvent.GoldUpdate, this.GoldUpdateHandler);
        UIEventListener.Get(this.m_SureBtn.gameObject).onClick = null;
        UIEventListener.Get(this.m_CancelBtn.gameObject).onClick = null;
        UIEventListener.Get(this.m_RotateBtn.gameObject).onClick = null;
        UIEventListener.Get(this.m_DismantleBtn.gameObject).onClick = null;
    }
    private void SureClickHandler(PointerEventData eData)
    {
        if (m_Proxy != null)
        {
            // Confirming calls the same left-mouse-release handler as the road or preview manager,
            // so the button acts like a left-button release in that manager.
            if (m_Proxy.Lo.Type == BuildType.Road)
            {
                Singleton<BuildRoadManager>.Instance.OnMouseLeftUp();
            }
            else
            {
                Singleton<BuildPreviewManager>.Instance.OnMouseLeftUp();
            }
        }
    }
    private void CancelClickHandler(PointerEventData eData)
    {
        if (m_Proxy != null)
        {
            // Cancel goes to the manager that owns the current mode: road laying, dismantling or
            // building preview.
            if (m_Proxy.Lo.Type == BuildType.Road) 
		    {
			    Singleton<BuildRoadManager>.Instance.CancelBuildRoad();
		    }
		    else 
		    {
                if (m_Proxy.Lo.Type == BuildType.Dismantle)
                {
                    Singleton<DismantleManager>.Instance.CancelDismantle();
                }
                else
                {
                    Singleton<BuildPreviewManager>.Instance.CancelPreview();
                }
		    }
        }
    }

    private void RotateClickHandler(PointerEventData eData)
    {
        if (m_Proxy != null)
        {
            // Rotation applies only to ordinary buildings, matching the rotate button being hidden
            // for roads and dismantling.
            if (m_Proxy.Lo.Type != BuildType.Road && m_Proxy.Lo.Type != BuildType.Dismantle)
            {
                Singleton<BuildPreviewManager>.Instance.DoRotate();
            }
        }
    }

    
    private void DismantleClickHandler(PointerEventData eData)
    {
        if (m_Proxy != null)
        {
            // Dismantling is confirmed through DismantleManager's left-mouse-release handler, and
            // only in dismantle mode.
            if (m_Proxy.Lo.Type == BuildType.Dismantle)
            {
                Singleton<DismantleManager>.Instance.OnMouseLeftUp();
            }
        }
    }
}
