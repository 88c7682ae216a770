// Stand-in for UnityEngine.Networking.DownloadHandler (Unity engine): receives the body of a web request.
using System;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        // Why the received body could not be used, if it could not.
        internal string m_Error;

        // Called by the request once the body has arrived.
        internal virtual void ReceiveData(byte[] bytes)
        {
        }

        /// <summary>
        /// This stub's Dispose frees nothing, unlike Unity, which releases the handler's native
        /// memory.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
