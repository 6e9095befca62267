/*
 * Shows one buildable structure as a list entry: its name, build cost, description and a rendered
 * model of its prefab. Clicking the entry starts a placement preview for that build id. Open
 * expects a BuildConfigLO at index 0 and fills everything through Update. The model is a pooled
 * BuildSkin that is borrowed on first use, re-initialised with the current prefab on each Update,
 * and returned to the pool in Hide.
 */
using Actor;
using Map;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildItemSubPanel : SubPanel
{
    BuildConfigLO m_Lo;
    private Text m_NameText;
    private Text m_CostText;
    private Text m_DescText;
    private Transform m_BuildSkinContainer;
    private BuildSkin m_Skin;
    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetGameObject("BuildNameText").GetComponent<Text>();
        m_CostText = opLogicBase.GetGameObject("GoldText").GetComponent<Text>();
        m_DescText = opLogicBase.GetGameObject("DescText").GetComponent<Text>();
        m_BuildSkinContainer = opLogicBase.GetGameObject("BuildSkinContainer").transform;
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        m_Lo = (BuildConfigLO)arg[0];
        Update();
    }
       
    private void Update()
    {
        m_NameText.text = m_Lo.Name;
        m_CostText.text = m_Lo.BuildCost.ToString();
        m_DescText.text = m_Lo.Desc;
        if (m_Skin == null)
        {
            // The skin is reused across Opens and only created when none is held; Hide is what
            // releases it.
            m_Skin = PoolManager.Instance.Impl<BuildSkin>();
        }
        SkinVo vo = new SkinVo();
        vo.PrefabName = m_Lo.PrefabName;
        m_Skin.Init(vo, PrefabSubFolderName.Builds, m_BuildSkinContainer);
        m_Skin.Layer = 5;
        m_Skin.Scale = 200f;
        m_Skin.IsUnderMask = true;
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        UIEventListener.Get(DisplayObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        // Detaches before base.RemoveEvent, the reverse of the order used in AddEvent.
        UIEventListener.Get(DisplayObject).onClick = null;
        base.RemoveEvent();
    }

    private void ClickHandler(PointerEventData data)
    {
        BuildPreviewManager.Instance.PreviewBuild(m_Lo.id);
    }

    public override void Hide()
    {
        if(m_Skin != null)
        {
            PoolManager.Instance.Recover(m_Skin);
            m_Skin = null;
        }
        base.Hide();
    }
}
