/*
 * Performs one GET request at a time with UnityWebRequest inside a coroutine, raced against a 3
 * second timer. Send moves the object under the start transform, activates it, arms the timeout
 * and starts the coroutine. When the request finishes, the coroutine cancels the timer and
 * dispatches Error or Complete. If the timer fires first, it stops the coroutine and dispatches
 * Error. Stop clears listeners, timer, coroutine and request, then hides the object under the
 * cache transform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class HttpGetterMono : MonoBehaviourEventListener<HttpEventType>
{
    private string m_Url = null;
    private Transform m_StartTransform = null;
    private Transform m_CacheTransform = null;

    private UnityWebRequest m_Request = null;
    private Coroutine m_Coroutine = null;

    private uint m_TimeOutId = 0;
    private const float Timeout = 3f;
    //=================================== Common ===============================================
    private IEnumerator CoroutineFun(string url)
    {
        // Reads the m_Url field rather than the url parameter; Send passes the same value to both.
        m_Request = UnityWebRequest.Get(m_Url);
        yield return m_Request.SendWebRequest();

        // The request finished first, so the timer is removed and does not also dispatch Error.
        if(m_TimeOutId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeOutId);
            m_TimeOutId = 0;
        }

        //检查错误
        if (m_Request.isHttpError || m_Request.isNetworkError)
        {
            // HTTP status errors and network errors both end in Error; otherwise the body is
            // available through RequestInfo.
            Singleton<LogMgr>.Instance.LogWarning("HttpGet发生错误：", m_Request.error);
            DispatchEvent(HttpEventType.Error);
        }
        else
        {
            DispatchEvent(HttpEventType.Complete);
        }
    }

    public string RequestInfo
    {
        get
        {
            // Null until the request is done, and again after Stop disposes it.
            if (m_Request != null && m_Request.isDone)
                return m_Request.downloadHandler.text;
            else
                return null;
        }
    }

    public string Url
    {
        get { return m_Url; }
    }

    public void Stop()
    {
        // Cleared first, so a reused getter carries no handlers from its previous request.
        ClearEventListener();

        if (m_TimeOutId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeOutId);
            m_TimeOutId = 0;
        }

        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        if (m_Request != null)
        {
            // Once disposed and nulled, RequestInfo returns null, so owners read it before calling
            // Stop.
            m_Request.Dispose();
            m_Request = null;
        }

        gameObject.SetActive(false);
        if (m_CacheTransform != null && this.gameObject.transform.parent != m_CacheTransform)
        {
            gameObject.transform.SetParent(m_CacheTransform);
        }
    }

    public void Send(string url, Transform starTransform = null, Transform cacheTransform = null)
    {
        m_Url = url;
        m_StartTransform = starTransform;
        m_CacheTransform = cacheTransform;

        // An empty or null url stores the fields but sends nothing and dispatches no event.
        if (string.IsNullOrEmpty(m_Url))
            return;

        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        gameObject.SetActive(true);

        if (m_StartTransform != null && this.gameObject.transform.parent != m_StartTransform)
        {
            gameObject.transform.SetParent(m_StartTransform);
        }

        if (m_TimeOutId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeOutId);
            m_TimeOutId = 0;
        }

        // The timeout is armed before the coroutine starts, so the 3 seconds cover the whole
        // request.
        m_TimeOutId = Singleton<TimerHeap>.Instance.CallLaterForce(Timeout, TimeoutHandler);
        m_Coroutine = StartCoroutine(CoroutineFun(m_Url));
    }

    private void TimeoutHandler()
    {
        // Only the coroutine is stopped; the request stays in m_Request until Stop disposes it.
        m_TimeOutId = 0;

        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        DispatchEvent(HttpEventType.Error);
    }
}
