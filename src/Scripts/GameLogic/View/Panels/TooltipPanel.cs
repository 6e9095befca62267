/*
 * Shows a text tooltip near the mouse pointer. ShowTip sets the text, parks the tooltip far off
 * screen and schedules LaterUpdate on the timer heap. LaterUpdate reads the tooltip's size and
 * places it above the pointer, flipping sides near the screen edges. HideTip hides the tooltip and
 * cancels a pending placement.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 提示界面
/// </summary>
public class TooltipPanel : Panel
{
    const float MinKeepWidth = 20;
    const float MinKeepHeight = 50;
    const float MouseOffsetX = 15;
    const float MouseOffsetY = 30;
    GameObject m_Root;
    RectTransform m_Rect;
    Text m_Text;
    bool m_Visible;
    uint m_TimerId;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        m_Root = opLogicBase.GetGameObject("ToolTip");
        m_Rect = opLogicBase.GetComponent<RectTransform>("Rect");
        m_Text =opLogicBase.GetComponent<Text>("Text");
        m_Root.SetActive(false);
    }

    public void ShowTip(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        m_Visible = true;
        m_Text.text = text;
        m_Root.SetActive(true);
        // Kept off screen until LaterUpdate sets its real position.
        m_Root.transform.localPosition = new Vector3(-9999, -9999);
        // Cancels any earlier pending placement so only one is queued.
        ClearTimer();
        m_TimerId = Singleton<TimerHeap>.Instance.CallLater(LaterUpdate);
    }

    void ClearTimer()
    {
        if (m_TimerId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimerId);
            m_TimerId = 0;
        }
    }

    private void LaterUpdate()
    {
        // If HideTip ran before the timer fired, the tooltip stays hidden.
        if (!m_Visible)
        {
            return;
        }
        m_TimerId = 0;
        m_Root.SetActive(true);
        var mousePos = Singleton<UIManager>.Instance.GetCanvasFitPosition(Input.mousePosition);
        float toolTopWidth = m_Rect.sizeDelta.x;
        float toolTopHeight = m_Rect.sizeDelta.y;
        float posX = mousePos.x;
        float posY = mousePos.y + toolTopHeight * 0.5f + MouseOffsetY;

        // Flips to the left of the pointer when the right side plus margins would pass the camera
        // width. Example: width 200, pointer x 1850, screen 1920 gives 1850+100+20+15 = 1985 >
        // 1920, so x becomes 1850-100-15 = 1735.
        if (mousePos.x + toolTopWidth * 0.5f + MinKeepWidth + MouseOffsetX > Singleton<UIManager>.Instance.Camera.pixelWidth)
        {
            posX = mousePos.x - toolTopWidth * 0.5f - MouseOffsetX;
        }
        else if (mousePos.x - toolTopWidth * 0.5f - MinKeepWidth - MouseOffsetX <= 0)
        {
            posX = mousePos.x + toolTopWidth * 0.5f + MouseOffsetX;
        }
        // Vertically, only the top edge is checked; near it, the tooltip is placed below the
        // pointer instead.
        if (mousePos.y + toolTopHeight * 0.5f + MinKeepHeight + MouseOffsetY >
            Singleton<UIManager>.Instance.Camera.pixelHeight)
        {
            posY = mousePos.y - toolTopHeight * 0.5f - MouseOffsetY;
        }
        m_Root.transform.localPosition = new Vector3(posX, posY);
    }

    public void HideTip()
    {
        m_Root.SetActive(false);
        m_Visible = false;
        ClearTimer();
    }
    
}
