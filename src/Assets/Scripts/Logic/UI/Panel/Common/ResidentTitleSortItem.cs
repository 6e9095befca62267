/*
 * Serves as one clickable column title that tracks its sort state. It shows that state with a
 * coloured, rotated arrow and a coloured label. Open stores the property type and the click
 * callback and resets the state to Normal. A click passes the title itself to the callback, and
 * the owner then sets SortingType, whose setter redraws the arrow and the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResidentTitleSortItem : SubPanel
{
    /// <summary>
    /// Grey label colour for an unsorted column; the two colours below mark the active sort column.
    /// </summary>
    private static Color TextNormalColor = new Color(0.392f, 0.415f, 0.501f);
    private static Color TextFocusColor = new Color(0.476f, 0.679f, 0.451f);
    private static Color ArrowFocusColor = new Color(0.642f, 1f, 0.608f);

    private Text m_Text;
    private RawImage m_SortArrow;
    private TitlePropertyType m_PropertyType;
    private TitleSortingType m_SortingType;

    private System.Action<ResidentTitleSortItem> m_Handler;

    protected override void Init()
    {
        base.Init();
        m_Text = opLogicBase.GetComponent<Text>("TitleText");
        m_SortArrow = opLogicBase.GetComponent<RawImage>("SortArrow");
        // The text and arrow must already be looked up here, because the SortingType setter writes
        // to both of them.
        SortingType = TitleSortingType.Normal;
    }

    public override void Open(params object[] arg)
    {
        m_PropertyType = (TitlePropertyType) arg[0];
        // arg[1] must be an Action<ResidentTitleSortItem>; it may be null, in which case clicks do
        // nothing.
        m_Handler = (System.Action<ResidentTitleSortItem>) arg[1];
        base.Open(arg);
        SortingType = TitleSortingType.Normal;
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(DisplayObject, "Click_MapDown").onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        UIEventListener.Get(DisplayObject, "Click_MapDown").onClick = null;
    }

    private void ClickHandler(PointerEventData pData)
    {
        if (null != m_Handler)
        {
            m_Handler(this);
        }
    }

    public TitleSortingType SortingType
    {
        get { return m_SortingType; }
        set
        {
            m_SortingType = value;
            switch (m_SortingType)
            {
                case TitleSortingType.Normal:
                    // Normal hides the arrow and restores its colour, but it keeps the arrow's
                    // last rotation. Upper and Lower both set the rotation again.
                    m_SortArrow.gameObject.SetActive(false);
                    m_SortArrow.color = Color.white;
                    m_Text.color = TextNormalColor;
                    break;
                case TitleSortingType.Upper:
                    m_SortArrow.gameObject.SetActive(true);
                    // Upper turns the arrow 180 degrees about z; Lower sets the rotation back to
                    // zero.
                    m_SortArrow.transform.eulerAngles = new Vector3(0, 0, 180f);
                    m_SortArrow.color = ArrowFocusColor;
                    m_Text.color = TextFocusColor;
                    break;
                case TitleSortingType.Lower:
                    m_SortArrow.gameObject.SetActive(true);
                    m_SortArrow.transform.eulerAngles = Vector3.zero;
                    m_SortArrow.color = ArrowFocusColor;
                    m_Text.color = TextFocusColor;
                    break;
            }
        }
    }

    public TitlePropertyType PropertyType => m_PropertyType;
}
