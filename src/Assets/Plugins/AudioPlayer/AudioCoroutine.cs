/*
 * Waits for an audio clip's length, then calls the handler given to Init. Each Play first stops
 * any pending wait, so only the latest Play on this component reports completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AudioCoroutine : MonoBehaviour
{
    private Coroutine m_Coroutine;
    private System.Action m_Callback;

    public void Init(System.Action doneHandler)
    {
        m_Callback = doneHandler;
    }

    public void Play(AudioClip clip)
    {
        ClearCoroutine();
        m_Coroutine = StartCoroutine(AudioPlayFinished(clip.length, CompleteHandler));
    }

    IEnumerator AudioPlayFinished(float time, UnityAction callback)
    {
        yield return new WaitForSeconds(time);
        // Cleared before the callback so a later ClearCoroutine skips a coroutine that has already
        // finished.
        m_Coroutine = null;
        callback();
    }

    void CompleteHandler()
    {
        if (m_Callback != null)
        {
            m_Callback();
        }
    }

    public void ClearCoroutine()
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }
    }
}
