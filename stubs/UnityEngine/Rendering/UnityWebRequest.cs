// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): fetches a URL (http(s) through HttpClient, file:// from disk) off the main thread; finishes on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();
        private static readonly List<UnityWebRequest> s_Running = new List<UnityWebRequest>();

        private readonly string m_Url;
        private Task<(long code, byte[] body)> m_Task;
        private UnityWebRequestAsyncOperation m_Operation;

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        static UnityWebRequest()
        {
            Engine.Updated += FinishDone;
        }

        public UnityWebRequest(string url)
        {
            m_Url = url;
        }

        public DownloadHandler downloadHandler { get; set; }

        public Result result { get; private set; } = Result.InProgress;

        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its reuse is not allowed");
            }
            m_Operation = new UnityWebRequestAsyncOperation();
            m_Task = Task.Run(Fetch);
            s_Running.Add(this);
            return m_Operation;
        }

        private async Task<(long code, byte[] body)> Fetch()
        {
            Uri uri = new Uri(m_Url, UriKind.RelativeOrAbsolute);
            if (!uri.IsAbsoluteUri || uri.IsFile)
            {
                return (0, File.ReadAllBytes(uri.IsAbsoluteUri ? uri.LocalPath : m_Url));
            }
            using HttpResponseMessage response = await s_Client.GetAsync(uri);
            return ((long)response.StatusCode, await response.Content.ReadAsByteArrayAsync());
        }

        private static void FinishDone()
        {
            foreach (UnityWebRequest request in s_Running.ToArray())
            {
                if (request.m_Task.IsCompleted)
                {
                    s_Running.Remove(request);
                    request.Finish();
                }
            }
        }

        private void Finish()
        {
            if (m_Task.IsFaulted || m_Task.IsCanceled)
            {
                result = Result.ConnectionError;
                error = m_Task.Exception?.GetBaseException().Message ?? "Request aborted";
            }
            else
            {
                (long code, byte[] body) = m_Task.Result;
                if (code >= 400)
                {
                    result = Result.ProtocolError;
                    // Only the status number follows the prefix; Unity's error text also carries
                    // the reason phrase, as in HTTP/1.1 404 Not Found.
                    error = $"HTTP/1.1 {code}";
                }
                else
                {
                    downloadHandler?.ReceiveData(body);
                    error = downloadHandler?.m_Error;
                    result = error != null ? Result.DataProcessingError : Result.Success;
                }
            }
            m_Operation.Finish();
        }

        public void Dispose()
        {
            s_Running.Remove(this);
            downloadHandler?.Dispose();
        }
    }
}
