/*
 * Shows one research entry in one of three states: completed, available or locked. Open takes a
 * building id and a ResearchConfigLO. Refresh asks ResearchModel which state applies, then sets
 * which of the progress text, button, complete label and lock label are visible, along with the
 * description text and its color. The button sets the research as the building's job task and
 * closes ResearchPanel.
 */
using Research;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 研究界面中研究选项的子面板
/// </summary>
public class ResearchItemSubPanel : SubPanel 
{
    private AdvancedText m_NameText;
    private Text m_DescText;

    private AdvancedText m_ProgressText;
    private AdvancedText m_CompleteText;
    private AdvancedText m_LockText;
    private Button m_ResearchBtn;
    private Text m_ResearchBtnText;
    private long m_BuildId;
    private ResearchConfigLO m_Lo;
       

    protected override void Init()
    {
        base.Init();
        m_NameText = opLogicBase.GetComponent<AdvancedText>("NameText");
        m_DescText = opLogicBase.GetComponent<Text>("DescText");

        m_ProgressText = opLogicBase.GetComponent<AdvancedText>("ProgressText");
        m_CompleteText = opLogicBase.GetComponent<AdvancedText>("CompleteStateText");
        m_LockText = opLogicBase.GetComponent<AdvancedText>("LockStateText");
        m_ResearchBtn = opLogicBase.GetComponent<Button>("ResBtn");
        m_ResearchBtnText = opLogicBase.GetComponent<Text>("BtnText");
    }

    public override void Open(params object[] arg)
    {
        base.Open(arg);
        // arg[0] must be a boxed long. arg[1] goes through an as cast, which gives null for any
        // other type.
        m_BuildId = (long)arg[0];
        m_Lo=arg[1] as ResearchConfigLO;
        Refresh();
    }

    public override void Refresh()
    {
        m_NameText.text = m_Lo.name;
        //3种状态
        if (ResearchModel.Instance.IsUnlockResearch(m_Lo.id))
        {
            m_ProgressText.gameObject.SetActive(false);
            m_ResearchBtn.gameObject.SetActive(false);
                m_CompleteText.gameObject.SetActive(true);
                m_LockText.gameObject.SetActive(false);
            m_DescText.text = m_Lo.Desc;
            m_DescText.color = new Color(0.86f, 0.86f, 0.86f);
        }
        else
        {
            if (ResearchModel.Instance.CheckUnlockCondition(m_Lo.UnlockCondition))
            {
                m_ProgressText.gameObject.SetActive(true);
                m_ResearchBtn.gameObject.SetActive(true);
                m_CompleteText.gameObject.SetActive(false);
                m_LockText.gameObject.SetActive(false);
                // A research with no Vo yet shows 0 progress. For example, WorkPoint 40 with Point
                // 100 reads "40/100".
                var researchVo=ResearchModel.Instance.GetResearchVo(m_Lo.id);
                var point = researchVo == null ? 0 : researchVo.WorkPoint;
                m_ProgressText.text = $"{point}/{m_Lo.Point}";
                m_DescText.text = m_Lo.Desc;
                m_DescText.color = new Color(0.86f, 0.86f, 0.86f);
            }
            else
            {
                // When the conditions are not met, only the lock label shows, and LockDesc appears
                // in orange-red.
                m_ProgressText.gameObject.SetActive(false);
                m_ResearchBtn.gameObject.SetActive(false);
                m_CompleteText.gameObject.SetActive(false);
                m_LockText.gameObject.SetActive(true);
                m_DescText.text = m_Lo.LockDesc;
                m_DescText.color = new Color(1F, 0.26F, 0.0F);
            }
        }
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(m_ResearchBtn.gameObject).onClick = ClickResearchBtnHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(m_ResearchBtn.gameObject).onClick = null;

        base.RemoveEvent();
    }

    private void ClickResearchBtnHandler(PointerEventData eData)
    {
        //开始研究并关闭
        BuildProxy proxy = BuildModel.Instance.GetBuild(m_BuildId);
        if (proxy != null)
        {
            proxy.SetJobTask(m_Lo.id);
        }
        UIManager.Instance.Close(typeof(ResearchPanel));
    }

    public override void Hide()
    {
        // After Hide, Lo returns null until Open runs again.
        m_Lo=null;
        base.Hide();
    }

    public ResearchConfigLO Lo
    {
        get { return m_Lo; }
    }

    /// <summary>
    /// ResearchPanel.GetResearchItemBtn returns this object to the guide.
    /// </summary>
    public GameObject GetBtnGo()
    {
        return m_ResearchBtn.gameObject;
    }
}
