/*
 * Shows one equipment slot: the ItemVoData given as the first Open argument, or an empty
 * placeholder when Open gets null. Refresh switches between the empty text and the icon, and tints
 * the icon and level text with the item's quality colour. A TooltipBinder added in Init builds its
 * text on demand from the current item.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 远行者界面装备图片 UI Item
/// </summary>
public class ResidentEquipIconSubPanel : SubPanel
{
    protected override void Init()
    {
        base.Init();

        m_EmptyText = opLogicBase.GetComponent<Text>("EmptyText");
        m_EquipGo = opLogicBase.GetGameObject("EquipIcon");
        m_Icon = m_EquipGo.GetComponent<RawImage>();
        m_LevelText = opLogicBase.GetComponent<Text>("EquipLevelText");

        // The tooltip text is built on each request by GetUsingEquipTooltip, so it follows later
        // Open calls and is null for an empty slot.
        m_Tooltip = m_EquipGo.AddComponent<TooltipBinder>();
        m_Tooltip.Type = TooltipType.Dynamic;
        m_Tooltip.DynamicDescFunc = GetUsingEquipTooltip;
    }

    public override void Open(params object[] arg)
    {
        // Calling Open(null) passes a null array, which marks the slot as empty.
        if (arg == null)
        {
            m_EquipData = null;
        }
        else
        {
            m_EquipData = (ItemVoData)arg[0];
        }
        
        base.Open(arg);
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (m_EquipData == null)
        {
            m_EmptyText.gameObject.SetActive(true);
            m_EquipGo.SetActive(false);
        }
        else
        {
            m_EmptyText.gameObject.SetActive(false);
            m_EquipGo.SetActive(true);

            // For example, a level 5 item shows "Lv.5".
            m_LevelText.text = "Lv." + m_EquipData.Lo.Level;

            Color color = QualityUtils.GetColor(m_EquipData.Lo.Quality);
            m_Icon.color = color;
            m_LevelText.color = color;
        }
    }

    private string GetUsingEquipTooltip(params object[] args)
    {
        if (m_EquipData != null)
        {
            return EquipUtils.GetEquipTooltip(m_EquipData);
        }
        return null;
    }

    private Text m_EmptyText;
    private GameObject m_EquipGo;
    private RawImage m_Icon;
    private Text m_LevelText;
    private TooltipBinder m_Tooltip;

    private ItemVoData m_EquipData;
}
