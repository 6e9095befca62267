/*
 * Shows a tooltip through TooltipMgr while the pointer is held down on this object and hides it on
 * release; the text comes from GetTip.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 提示绑定：按下时显示提示，抬起时隐藏
/// </summary>
public class TooltipBinder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public TooltipType Type;
    public string Tooltip;
    public object[] Args;
    public Func<object[], string> DynamicDescFunc;

    public void OnPointerDown(PointerEventData eventData)
    {
        Singleton<TooltipMgr>.Instance.ShowTip(GetTip());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Singleton<TooltipMgr>.Instance.HideTip();
    }

    private string GetTip()
    {
        switch (Type)
        {
            case TooltipType.Language:
                return LaMgr.GetLa(Tooltip);
            case TooltipType.Dynamic:
                // With no function set, a dynamic tooltip yields null. Args is passed as it is,
                // even when null. Any other type shows Tooltip verbatim.
                return DynamicDescFunc != null ? DynamicDescFunc(Args) : null;
            default:
                return Tooltip;
        }
    }
}
