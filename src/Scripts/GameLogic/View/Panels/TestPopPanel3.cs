/*
 * A popup panel that closes itself through UIManager when its Masker image is clicked. The click
 * handler is bound in AddEvent and cleared in RemoveEvent.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TestPopPanel3 : Panel
{
    RawImage Masker;

    public override void Init(Type uiType)
    {
        base.Init(uiType);
        Masker = opLogicBase.GetGameObject("Masker").GetComponent<RawImage>();
    }

    protected override void AddEvent()
    {
        UIEventListener.Get(this.Masker.gameObject).onClick = ClickHandler;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        UIEventListener.Get(this.Masker.gameObject).onClick = null;
    }

    void ClickHandler(PointerEventData data)
    {
        Singleton<UIManager>.Instance.Close(typeof(TestPopPanel3));
    }
}
