/*
 * Carries one player name as the entire body. Pack and Unpack move just that string, and Size
 * counts a null name as zero bytes plus one.
 */
using System.Text;

namespace NetClient
{
    public class FSPlayerOnlineNotify : IProtoBody
    {
        public string _player_name;

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                if (null != _player_name)
                    bodySize += Encoding.UTF8.GetByteCount(_player_name);

                // The extra byte goes with the string, so a 5-byte name sizes to 6.
                bodySize += 1;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUtf8StringZ(_player_name);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _player_name = ps.ReadUtf8StringZ();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
