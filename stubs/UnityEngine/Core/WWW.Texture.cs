// Stand-in for the Unity engine (UnityEngine.WWW.texture): the downloaded image as a Texture2D.
// Nothing is drawn, so pixels are not decoded; the size comes from a PNG header, and data that is
// not a PNG gives Unity's 8x8 "no image" texture size.
namespace UnityEngine
{
    public partial class WWW
    {
        private Texture2D m_Texture;

        public Texture2D texture
        {
            get
            {
                if (!m_Done) return null;
                if (m_Texture != null) return m_Texture;
                int width = 8, height = 8;
                byte[] b = m_Bytes;
                if (b != null && b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
                {
                    width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                    height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                }
                m_Texture = new Texture2D(width, height) { name = m_Url };
                return m_Texture;
            }
        }
    }
}
