/*
 * One roster row in the explore selection list. It adds a selected or unselected marker and a
 * one-line biography to the base actor item.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Actor.Risker;

public class ExploreActorSelectSubPanel : ActorItemSubPanel
{
    GameObject m_UnSelect;
    GameObject m_Select;

    AdvancedText m_BiographyText;

    bool m_IsSelect;
    /// <summary>
    /// Setting the flag swaps which of the two marker objects is visible. Open resets it to false,
    /// so a reopened row starts unselected.
    /// </summary>
    public bool IsSelect
    {
        get { return m_IsSelect; }
        set
        {
            m_IsSelect = value;
            if (m_IsSelect == true)
            {
                m_UnSelect.SetActive(false);
                m_Select.SetActive(true);
            }
            else
            {
                m_UnSelect.SetActive(true);
                m_Select.SetActive(false);
            }
        }
    }

    protected override void Init()
    {
        base.Init();
        m_UnSelect = opLogicBase.GetGameObject("UnSelect");
        m_Select = opLogicBase.GetGameObject("Select");
        m_BiographyText = opLogicBase.GetComponent<AdvancedText>("TextBiography");
    }
    public override void Open(params object[] arg)
    {
        base.Open(arg);
        IsSelect = false;
    }

    protected override void Refresh()
    {
        base.Refresh();
        UpdateBiography();
    }
    /// <summary>
    /// Shows the biography only when the risker's PropertiesIndex has key 1 and the lookup returns
    /// non-empty text. The text has its spaces stripped and HighestProValue appended after a colon;
    /// in every other case the text object is hidden.
    /// </summary>
    void UpdateBiography()
    {
        if (Vo.PropertiesIndex.ContainsKey(1) == true)
        {
            string keyContent = ActorModel.GetRiskerBiographyText(1, Vo.PropertiesIndex[1]);
            if (keyContent.Length > 0)
            {
                keyContent = keyContent.Replace(" ", "");

                StringBuilder sb = new StringBuilder();
                sb.Append(keyContent);
                sb.Append(" ");
                sb.Append(":      ");
                sb.Append(Vo.HighestProValue);

                m_BiographyText.text = sb.ToString();
                m_BiographyText.gameObject.SetActive(true);
                return;
            }
        }
        m_BiographyText.gameObject.SetActive(false);
    }
}
