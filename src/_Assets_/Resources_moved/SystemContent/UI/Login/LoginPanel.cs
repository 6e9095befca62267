/*
 * Builds the title screen: it looks up its buttons and sprite renderers once in Init, and on each
 * Open re-reads the save cache to decide whether loading is possible. Starting a new game creates
 * a user, switches to the game stage and closes this panel. Load and settings open pop-up panels
 * on top. Sprite sorting follows the panel's LayerSort both on Open and whenever the sort is
 * updated, so the sprites stay under the info canvas.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class LoginPanel : Panel
{
    private Canvas m_InfoCanvas;
    private GameButton m_NewGameBtn;
    private BtnGrayFx m_NewGameBtnGrayFx;
    private GameButton m_LoadGameBtn;
    private BtnGrayFx m_LoadGameBtnGrayFx;
    private GameButton m_SettingBtn;
    private BtnGrayFx m_SettingBtnGrayFx;
    private SpriteRenderer[] m_Renders;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_InfoCanvas = this.opLogicBase.GetComponent<Canvas>("Infos");
        m_NewGameBtn = this.opLogicBase.GetComponent<GameButton>("NewGameBtn");
        m_NewGameBtnGrayFx = this.opLogicBase.GetComponent<BtnGrayFx>("NewGameBtn");
        m_LoadGameBtn = this.opLogicBase.GetComponent<GameButton>("LoadGameBtn");
        m_LoadGameBtnGrayFx = this.opLogicBase.GetComponent<BtnGrayFx>("LoadGameBtn");
        m_SettingBtn = this.opLogicBase.GetComponent<GameButton>("SettingBtn");
        m_SettingBtnGrayFx = this.opLogicBase.GetComponent<BtnGrayFx>("SettingBtn");
        // Renderers are gathered only on the first Init, so sprites added to the display object
        // later are not re-sorted.
        if (m_Renders == null)
        {
            m_Renders = this.DisplayObject.transform.GetComponentsInChildren<SpriteRenderer>();
        }
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // The cache is initialised before HasAnyFile is asked, so the answer reflects the current
        // saves. With no save the load button is greyed out and its GameButton disabled.
        Singleton<UserCacheMananger>.Instance.Init();
        if (Singleton<UserCacheMananger>.Instance.HasAnyFile())
        {
            m_LoadGameBtnGrayFx.enabled = false;
            m_LoadGameBtn.enabled = true;
        }
        else
        {
            m_LoadGameBtnGrayFx.enabled = true;
            m_LoadGameBtn.enabled = false;
        }
        SetSpriteSort(LayerSort + 1);
    }

    private void SetSpriteSort(int sortingOrder)
    {
        if (m_Renders != null)
        {
            for (int i = 0; i < m_Renders.Length; i++)
            {
                m_Renders[i].sortingOrder = sortingOrder;
            }
        }
        // Example: LayerSort 10 gives every sprite order 11 and the info canvas order 12 on the UI
        // layer, keeping the canvas above the sprites.
        m_InfoCanvas.sortingLayerName = "UI";
        m_InfoCanvas.sortingOrder = sortingOrder + 1;
    }

    protected override void SortUpdateHandler()
    {
        this.SetSpriteSort(LayerSort + 1);
        base.SortUpdateHandler();
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_NewGameBtn.gameObject).onClick = NewGameClickHandler;
        UIEventListener.Get(m_SettingBtn.gameObject).onClick = SettingBtnClickHandler;
        // The load click is bound only when a save exists, while RemoveEvent clears all three
        // bindings regardless.
        if (Singleton<UserCacheMananger>.Instance.HasAnyFile())
        {
            UIEventListener.Get(m_LoadGameBtn.gameObject).onClick = LoadGameBtnClickHandler;
        }
    }
    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_NewGameBtn.gameObject).onClick = null;
        UIEventListener.Get(m_SettingBtn.gameObject).onClick = null;
        UIEventListener.Get(m_LoadGameBtn.gameObject).onClick = null;
        base.RemoveEvent();
    }

    private void NewGameClickHandler(PointerEventData pData)
    {
        Model<UserModel, UserModelEventType>.Instance.CreateUser("幸存者小镇");
        Singleton<StageManager>.Instance.ChangeStage(StageType.Game);
        Singleton<UIManager>.Instance.Close(typeof(LoginPanel));
    }

    private void LoadGameBtnClickHandler(PointerEventData pData)
    {
        Singleton<UIManager>.Instance.Open(typeof(UserFilePanel), LayerType.PopPanel);
    }

    private void SettingBtnClickHandler(PointerEventData pData)
    {
        Singleton<UIManager>.Instance.Open(typeof(SettingPanel), LayerType.PopPanel);
    }
}
