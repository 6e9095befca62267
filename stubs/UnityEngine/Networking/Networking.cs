// Stand-in for UnityEngine.Networking: no request leaves the machine; every request ends in a network error.
using System;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isHttpError { get { return false; } }
        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Finishes at once, unlike Unity, where isDone turns true only when the request ends
            // on a later frame.
            isDone = true;
            isNetworkError = true;
            error = "Cannot resolve destination host";
            return new UnityWebRequestAsyncOperation { isDone = true, progress = 1f };
        }

        public void Dispose()
        {
        }
    }
}
