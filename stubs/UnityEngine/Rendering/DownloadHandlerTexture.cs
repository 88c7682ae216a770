// Stand-in for UnityEngine.Networking.DownloadHandlerTexture (Unity engine): decodes the received image into a Texture2D.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private readonly bool m_Readable;
        private Texture2D m_Texture;

        public DownloadHandlerTexture(bool readable)
        {
            m_Readable = readable;
        }

        public Texture2D texture => m_Texture;

        internal override void ReceiveData(byte[] bytes)
        {
            Texture2D decoded = new Texture2D(2, 2);
            if (decoded.LoadImage(bytes, !m_Readable))
            {
                m_Texture = decoded;
            }
            else
            {
                m_Error = "Data can not be decoded into a texture";
            }
        }
    }
}
