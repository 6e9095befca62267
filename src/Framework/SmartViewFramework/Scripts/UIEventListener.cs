/*
 * Attaches to a GameObject once through Get and forwards pointer clicks to onClick, playing an
 * optional sound first.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 界面点击监听
/// 挂在被点击的物体上，点击时播放绑定的音效并回调onClick
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerClickHandler
{
    public Action<PointerEventData> onClick;

    private string m_SoundName;

    public static UIEventListener Get(GameObject go, string soundName = null)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        // A null soundName keeps the earlier sound. An empty string turns the sound off, since the
        // click check uses IsNullOrEmpty.
        if (soundName != null)
        {
            listener.m_SoundName = soundName;
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // With no onClick set, the click plays no sound either.
        if (onClick == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(m_SoundName))
        {
            Singleton<AudioManager>.Instance.PlaySound(m_SoundName);
        }
        onClick(eventData);
    }
}
