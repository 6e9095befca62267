/*
 * Runs HTTP GET requests through pooled HttpGetterMono objects and reports each result to a
 * callback. HttpGet takes a getter from the pool or creates one, records its callback, listens for
 * Error and Complete, and sends. On the first event the record is removed and the callback gets
 * either false and null or true and the body. The getter is then stopped and pooled. StopAll and
 * StopGetter cancel without calling callbacks. GetIp separately returns a local IPv4 or IPv6
 * address.
 */
using System.Collections.Generic;
using UnityEngine;

public class HttpMgr : Singleton<HttpMgr>
{
    //================================== Common =============================================
    private Dictionary<HttpGetterMono, System.Action<bool, string>> m_HttpGetterStore = new Dictionary<HttpGetterMono, System.Action<bool, string>>();
    /// <summary>
    /// Idle getters; each finished or cancelled getter is appended here and reused oldest first.
    /// </summary>
    private List<HttpGetterMono> m_HttpGetterPool = new List<HttpGetterMono>();

    private System.Action<string> m_Action = null;
    private Transform m_StarTransform = null;
    private Transform m_CacheTransform = null;

    /// <summary>
    /// Supplies the parents that getters move under while sending and while idle; until it is
    /// called, both are null and getters are not reparented.
    /// </summary>
    public void Init(Transform starTransform, Transform cacheTransform)
    {
        m_StarTransform = starTransform;
        m_CacheTransform = cacheTransform;
    }

    public void HttpGet(string url, System.Action<bool, string> handler)
    {
        HttpGetterMono httpGetter = GetHttpGetter();

        // Dictionary.Add throws on a duplicate key; every path that pools a getter removes its
        // record first.
        m_HttpGetterStore.Add(httpGetter, handler);

        // Listeners are added per request and cleared by getter.Stop, so a reused getter keeps no
        // handlers from its last request.
        httpGetter.AddEventListener(HttpEventType.Error, HttpGetterErrorHandler);
        httpGetter.AddEventListener(HttpEventType.Complete, HttpGetterCompleteHandler);

        httpGetter.Send(url, m_StarTransform, m_CacheTransform);
    }

    private void HttpGetterErrorHandler(IEventListener<HttpEventType> target, object args)
    {
        HttpGetterMono getter = target as HttpGetterMono;
        // Events from getters with no record, which are already cancelled or finished, are
        // ignored.
        if(getter != null && m_HttpGetterStore.ContainsKey(getter))
        {
            System.Action<bool, string> resultHandler = m_HttpGetterStore[getter];
            m_HttpGetterStore.Remove(getter);

            if(resultHandler != null)
            {
                resultHandler(false, null);
                // Stop hides the getter and moves it under the cache parent before it is reused.
                m_HttpGetterPool.Add(getter);
                
                getter.Stop();
            }
        }
    }

    private void HttpGetterCompleteHandler(IEventListener<HttpEventType> target, object args)
    {
        HttpGetterMono getter = target as HttpGetterMono;
        if (getter != null && m_HttpGetterStore.ContainsKey(getter))
        {
            System.Action<bool, string> resultHandler = m_HttpGetterStore[getter];
            m_HttpGetterStore.Remove(getter);

            if (resultHandler != null)
            {
                // RequestInfo is read before Stop, because Stop disposes the request and
                // RequestInfo would then return null.
                resultHandler(true, getter.RequestInfo);

                getter.Stop();
                m_HttpGetterPool.Add(getter);
            }
        }
    }

    /// <summary>
    /// 停止所有
    /// </summary>
    public void StopAll()
    {
        // Cancelled requests get no callback. The store is cleared after the loop, because
        // removing entries while enumerating would break the enumerator.
        using (Dictionary<HttpGetterMono, System.Action<bool, string>>.Enumerator itr = m_HttpGetterStore.GetEnumerator())
        {
            while (itr.MoveNext())
            {
                itr.Current.Key.Stop();

                m_HttpGetterPool.Add(itr.Current.Key);
            }
        }

        m_HttpGetterStore.Clear();
    }

    public void StopGetter(string url)
    {
        HttpGetterMono getter = null;

        using (Dictionary<HttpGetterMono, System.Action<bool, string>>.Enumerator itr = m_HttpGetterStore.GetEnumerator())
        {
            while (itr.MoveNext())
            {
                // Only the first getter found with this url is cancelled; others for the same url
                // keep running.
                if(itr.Current.Key.Url == url)
                {
                    getter = itr.Current.Key;
                    break;
                }
            }
        }

        if(getter != null)
        {
            m_HttpGetterStore.Remove(getter);

            getter.Stop();
            m_HttpGetterPool.Add(getter);
        }
    }

    public HttpGetterMono GetHttpGetter()
    {
        // Takes the oldest idle getter; otherwise it creates a fresh GameObject named HttpGetter.
        if(m_HttpGetterPool.Count > 0)
        {
            HttpGetterMono httpGetter = m_HttpGetterPool[0];
            m_HttpGetterPool.RemoveAt(0);
            return httpGetter;
        }
        else
        {
            return new GameObject()
            {
                name = "HttpGetter"
            }.AddComponent<HttpGetterMono>();
        }
    }

    /// <summary>
    /// Returns null when IPv6 is requested but unsupported, and an empty string when no matching
    /// address is found.
    /// </summary>
    public string GetIp(IpAddressType type)
    {
        if (type == IpAddressType.IPv6 && !System.Net.Sockets.Socket.OSSupportsIPv6) //系统支持IPv6  System.Net.Sockets.Socket.OSSupportsIPv6 
        {
            return null;
        }

        string output = "";
        foreach (System.Net.NetworkInformation.NetworkInterface item in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
            System.Net.NetworkInformation.IPInterfaceProperties properties = item.GetIPProperties();
            foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in properties.UnicastAddresses)
            {
                // Every interface is scanned and each match overwrites output, so the last
                // matching address wins.
                if ((int)type == (int)IpAddressType.IPv4)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        output = ip.Address.ToString();
                    }
                }
                else if (type == IpAddressType.IPv6)
                {
                    if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        output = ip.Address.ToString();
                    }
                }
            }
        }

        return output;
    }
}
