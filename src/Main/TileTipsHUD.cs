/*
 * Tooltip for a map element that follows the mouse. The first SetMapElmInfo call stores the
 * element and offset and loads the TipsHUD prefab asynchronously. LoadCompleteHandler builds the
 * instance and calls SetMapElmInfo again, which then fills the title and detail lines, shows the
 * tooltip, parents it and registers it for per-frame updates. Detail lines come from a hidden
 * template Text that is cloned as needed and reused on later calls. Destroy hands the tooltip back
 * to HUDManager's cache and hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TileTipsHUD : IHUDElm, IUpdate, IMonoHandler
{
    private GameObject m_Mono;
    private Transform m_Parent;
    private IMapElm m_MapElm;
    private Vector3 m_Offset;
    private Text m_TitleText;
    private Text m_OtherText;
    private List<Text> m_OtherTextList = new List<Text>();
    private Transform m_TipsBg;
    private static readonly string ResName = "TipsHUD";
    /// <summary>
    /// A parent passed to SetParent before the prefab loads is stored and applied here once the
    /// instance exists.
    /// </summary>
    public void SetMapElmInfo(IMapElm mapElm, Vector3 offset)
    {
        if (m_Mono == null)
        {
            m_MapElm = mapElm;
            m_Offset = offset;
            Singleton<GameResMgr>.Instance.GetPrefabAsync(ResName, PrefabSubFolderName.HUD, LoadCompleteHandler);
        }
        else
        {
            m_MapElm = mapElm;
            m_Offset = offset;
            CreateInfo();
            m_Mono.SetActive(true);
            SetParent(m_Parent);
            // Positions the tooltip at once so it does not show for a frame at its old place
            // before the first update.
            OnUpdate(0);
            Singleton<UpdateManager>.Instance.AddHandler(this);
        }
    }

    private void CreateInfo()
    {
        // Hides every pooled line first, so lines left over from a longer earlier tip stay hidden.
        // Example: after 4 details, a tip with 2 shows 2 lines.
        HideAllOtherText();
        ElmTipInfo tipInfo = m_MapElm.TipInfo;
        // With no TipInfo the title keeps its previous text and all detail lines stay hidden.
        if (tipInfo != null)
        {
            m_TitleText.text = tipInfo.Title;
            int detailCount = tipInfo.Details.Count;
            for (int i = 0; i < detailCount; i++)
            {
                // Clones the template only when the pool is too short. Example: 3 details with 1
                // pooled line clones 2 more, and later tips reuse all 3.
                if (m_OtherTextList.Count <= i)
                {
                    Text text = GameObject.Instantiate<Text>(m_OtherText);
                    text.transform.SetParent(m_TipsBg);
                    m_OtherTextList.Add(text);
                }
                Text otherText = m_OtherTextList[i];
                otherText.gameObject.SetActive(true);
                otherText.text = tipInfo.Details[i];
            }
        }
    }

    private void HideAllOtherText()
    {
        for (int i = 0; i < m_OtherTextList.Count; i++)
        {
            m_OtherTextList[i].gameObject.SetActive(false);
        }
    }

    public void OnUpdate(float deltaTime)
    {
        // Follows the mouse each frame. Input.mousePosition is in screen pixels, and the offset is
        // added to it in those units.
        m_Mono.transform.position = Input.mousePosition + m_Offset;
    }

    private void LoadCompleteHandler(object prefab, object args)
    {
        this.m_Mono = GameObject.Instantiate(prefab as GameObject) as GameObject;
        m_TitleText = this.m_Mono.transform.Find("TipsBg").Find("TitleText").GetComponent<Text>();
        m_OtherText = this.m_Mono.transform.Find("TipsBg").Find("OtherText").GetComponent<Text>();
        // The template line is hidden, so only clones placed in the pool ever show.
        this.m_OtherText.gameObject.SetActive(false);
        this.m_TipsBg = this.m_Mono.transform.Find("TipsBg");
        SetMapElmInfo(m_MapElm, m_Offset);
    }

    /// <summary>
    /// 设置显示节点
    /// </summary>
    /// <param name="parent"></param>
    public void SetParent(Transform parent)
    {
        m_Parent = parent;
        if (m_Mono != null)
        {
            m_Mono.transform.SetParent(m_Parent);
            // Resets the scale, which reparenting can change, so the tooltip keeps its prefab size
            // under any parent.
            m_Mono.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 销毁回收，必须实现，要求提供空构造参数的构造函数
    /// </summary>
    public void Destroy()
    {
        m_Parent = null;
        // Returned to HUDManager's cache so a later CreateElm<TileTipsHUD> reuses this object and
        // its loaded prefab.
        Singleton<HUDManager>.Instance.RemoveElm(this);
        if (m_Mono != null)
        {
            m_Mono.SetActive(false);
        }
    }
}
