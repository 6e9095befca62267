/*
 * Shows one weapon slot. When no item is set it shows an empty text; otherwise it shows one of
 * three icons chosen by the item's minor type (melee, gun or bomb), tinted with its quality
 * colour, plus a level label. Each icon carries a dynamic tooltip that asks GetUsingEquipTooltip
 * for text when shown, so it describes whatever m_EquipData holds at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResidentWeaponEquipIconSubPanel : SubPanel
{
    private Text m_EmptyText;
    private GameObject m_EquipGo;
    private RawImage m_MeleeEquipIcon;
    private RawImage m_GunEquipIcon;
    private RawImage m_BombEquipIcon;
    private Text m_LevelText;

    private TooltipBinder m_MeleeEquipTooltip;
    private TooltipBinder m_GunEquipTooltip;
    private TooltipBinder m_BombEquipTooltip;

    private ItemVoData m_EquipData;

    protected override void Init()
    {
        base.Init();

        m_EmptyText = opLogicBase.GetComponent<Text>("EmptyText");
        m_EquipGo = opLogicBase.GetGameObject("EquipIcon");
        m_MeleeEquipIcon = opLogicBase.GetComponent<RawImage>("MeleeEquipIcon");
        m_GunEquipIcon = opLogicBase.GetComponent<RawImage>("GunEquipIcon");
        m_BombEquipIcon = opLogicBase.GetComponent<RawImage>("BombEquipIcon");
        m_LevelText = opLogicBase.GetComponent<Text>("EquipLevelText");

        // The binders only read m_EquipData through the callback, so Open never needs to rebind
        // them.
        m_MeleeEquipTooltip = m_MeleeEquipIcon.gameObject.AddComponent<TooltipBinder>();
        m_MeleeEquipTooltip.Type = TooltipType.Dynamic;
        m_MeleeEquipTooltip.DynamicDescFunc = GetUsingEquipTooltip;

        m_GunEquipTooltip = m_GunEquipIcon.gameObject.AddComponent<TooltipBinder>();
        m_GunEquipTooltip.Type = TooltipType.Dynamic;
        m_GunEquipTooltip.DynamicDescFunc = GetUsingEquipTooltip;

        m_BombEquipTooltip = m_BombEquipIcon.gameObject.AddComponent<TooltipBinder>();
        m_BombEquipTooltip.Type = TooltipType.Dynamic;
        m_BombEquipTooltip.DynamicDescFunc = GetUsingEquipTooltip;
    }

    public override void Open(params object[] arg)
    {
        // A null argument array and a null first element both leave m_EquipData null, which
        // Refresh shows as an empty slot.
        if (arg == null) {
            m_EquipData = null;
        } else {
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

            // Example: an item whose config level is 12 shows "Lv.12".
            m_LevelText.text = "Lv." + m_EquipData.Lo.Level;
         
            Color c = QualityUtils.GetColor(m_EquipData.Lo.Quality);

            // A minor type other than the three weapon kinds leaves the icons' visibility as the
            // previous item set it.
            switch (m_EquipData.Lo.MinorType)
            {
            case ItemMinorType.MeleeWeapon:
                m_MeleeEquipIcon.gameObject.SetActive(true);
                m_GunEquipIcon.gameObject.SetActive(false);
                m_BombEquipIcon.gameObject.SetActive(false);
                break;
            case ItemMinorType.GunWeapon:
                m_MeleeEquipIcon.gameObject.SetActive(false);
                m_GunEquipIcon.gameObject.SetActive(true);
                m_BombEquipIcon.gameObject.SetActive(false);
                break;
            case ItemMinorType.BombWeapon:
                m_MeleeEquipIcon.gameObject.SetActive(false);
                m_GunEquipIcon.gameObject.SetActive(false);
                m_BombEquipIcon.gameObject.SetActive(true);
                break;
            }

            // Tinting all three icons keeps whichever one is visible in the item's quality colour.
            m_MeleeEquipIcon.color = c;
            m_GunEquipIcon.color = c;
            m_BombEquipIcon.color = c;
            m_LevelText.color = c;
        }
    }

    /// <summary>
    /// Returns null when the slot is empty; args is not used.
    /// </summary>
    private string GetUsingEquipTooltip(object[] args)
    {
        if (m_EquipData != null) {
            return EquipUtils.GetEquipTooltip(m_EquipData);
        } else {
            return null;
        }
    }
}
