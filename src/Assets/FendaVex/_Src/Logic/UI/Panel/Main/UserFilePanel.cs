/*
 * Lists the four save slots, 0 to 3, in a scroll view of UserFileItemSubPanel clones made from the
 * FileItem template. Each open clears the view and adds the slots again, reusing pooled items so
 * that every slot reads its file again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary> 用户存档面板 </summary>
public class UserFilePanel : Panel {
    private GameObject m_CloseBg;
    private GameObject m_CloseBtn;
    private ScrollView<UserFileItemSubPanel> m_ScrollView;

    public override void Init(System.Type uiType) {
        base.Init(uiType);

        m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");

        var scrollRect = opLogicBase.GetComponent<ScrollRect>("ScrollView");
        GameObject originalObj = opLogicBase.GetGameObject("FileItem");
        originalObj.SetActive(false);
        m_ScrollView = new ScrollView<UserFileItemSubPanel>();
        // No divider and no limit.
        m_ScrollView.Init(scrollRect, originalObj);
    }

    public override void Open(object[] args = null) {
        base.Open(args);
        m_ScrollView.Clear();
        // Each int becomes arg[0] of the item's Open.
        for (int i = 0; i < 4; i++) {
            m_ScrollView.AddElm(i);
        }
    }

    protected override void AddEvent() {
        UIEventListener.Get(m_CloseBg).onClick = CloseClickHandler;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseClickHandler;
    }

    protected override void RemoveEvent() {
        base.RemoveEvent();
        UIEventListener.Get(m_CloseBg).onClick = null;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = null;
    }

    private void CloseClickHandler(PointerEventData pData) {
        Singleton<UIManager>.Instance.Close(typeof(UserFilePanel), false);
    }
}
